/*
 * Scrolls the renderer's main texture sideways, lowering the offset by 0.3 per second and
 * resetting it to 0.68 once it reaches zero.
 */
using UnityEngine;

public class MainCamLineLoop : MonoBehaviour
{
    private float offset_line;
    private void Update()
    {
        if (offset_line > 0)
        {
            offset_line -= Time.deltaTime * 0.3f;
            Vector2 offset = new Vector2(offset_line,0);
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        }
        else
        {
            offset_line = 0.68f;
        }
    }
}
