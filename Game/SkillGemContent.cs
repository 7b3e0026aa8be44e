/*
 * Copies the skill list's local position every frame, so this gem layer scrolls in step with it.
 */
using UnityEngine;

public class SkillGemContent : MonoBehaviour
{
    public GameObject SkillContent;

    private void Update()
    {
        this.gameObject.transform.localPosition = SkillContent.transform.localPosition;
    }
}
