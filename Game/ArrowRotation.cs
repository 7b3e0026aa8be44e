/*
 * Sets the local Z rotation to minus 100 degrees per second of game time while isWitchT holds,
 * otherwise zero.
 */
using UnityEngine;

public class ArrowRotation : MonoBehaviour
{
    public bool isWitchT;

    // Update is called once per frame
    void Update()
    {
        if(isWitchT)
            transform.localRotation = Quaternion.Euler ( 0f ,0f ,Time.time*-100);
        else
            transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }
}
