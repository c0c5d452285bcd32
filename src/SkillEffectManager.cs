/*
 * Slides a skill icon into view, holds it for a set duration, plays a disappear animation, then
 * hides the object and returns it to skillRoot. SetGoodSkillInfo fills the offset, sprite,
 * duration and manager fields before starting ShowGoodSkillMessage, which reads them; rectSkill
 * sits under goodSkillRoot while shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class SkillEffectManager : MonoBehaviour
{
    public RectTransform rectSkill;
    public Animator skillMessageAnim;
    public Image moveIcon;
    public Image skillIcon;
    float duration;
    PoGameManager po;
    float animLength;
    float offset;
    public AudioSource audio;

    public void SetSkillInfo(Sprite icon, string message, float duration, PoGameManager po)
    {
    }
    IEnumerator ShowSkillMessage()
    {
        audio.PlayOneShot(po.m.sound.fishSkillShow);
        // Slides leftward to -195 minus offset over the same 0.3 seconds the next wait covers.
        LeanTween.moveX(rectSkill, -195 - offset, 0.3f);
        yield return new WaitForSeconds(0.3f);
        rectSkill.SetParent(po.fishSkillRoot);
        // Subtracting the slide time keeps the total time before disappearing equal to duration.
        yield return new WaitForSeconds(duration - 0.3f);
        skillMessageAnim.Play("Skill_disappear");
        audio.PlayOneShot(po.m.sound.fishSkillHide);
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(skillMessageAnim.GetCurrentAnimatorStateInfo(0).length);
        this.gameObject.SetActive(false);
        rectSkill.SetParent(po.skillRoot);
        po.m.aSources[5].PlayOneShot(po.m.sound.uiEvent);
    }
    public void SetGoodSkillInfo(Sprite icon, string message, float duration, PoGameManager po)
    {
        // Stacks icons by how many are already shown: with two children, offset is 164, so the
        // icon starts at x 964 and ends at 464.2.
        offset = 82 * po.goodSkillRoot.childCount;
        rectSkill.anchoredPosition = new Vector2(800 + offset, rectSkill.anchoredPosition.y);
        skillIcon.sprite = icon; ;
        this.duration = duration;
        this.po = po;
        this.gameObject.SetActive(true);
        // The coroutine runs up to its first wait before the lines below execute.
        StartCoroutine("ShowGoodSkillMessage");

        po.anim_goodSkillMsg.gameObject.SetActive(true);
        moveIcon.gameObject.SetActive(true);
        skillIcon.gameObject.SetActive(false);
        po.txt_goodSkillMsg.text = message;
        po.anim_goodSkillMsg.Play("Skill_message_ani", 0, 0);
    }

    IEnumerator ShowGoodSkillMessage()
    {
        LeanTween.moveX(rectSkill, 300.2f + offset, 0.3f);
        yield return new WaitForSeconds(0.3f);
        moveIcon.gameObject.SetActive(false);
        skillIcon.gameObject.SetActive(true);
        rectSkill.SetParent(po.goodSkillRoot);
        yield return new WaitForSeconds(duration - 0.3f);
        skillMessageAnim.Play("Skill_disappear");
        skillIcon.gameObject.SetActive(false);
        po.m.aSources[5].PlayOneShot(po.m.sound.uiEvent);
        // Waits one fixed step so the animator reports the disappear state's length rather than
        // the previous state's.
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(skillMessageAnim.GetCurrentAnimatorStateInfo(0).length);
        this.gameObject.SetActive(false);
        rectSkill.SetParent(po.skillRoot);
        skillIcon.gameObject.SetActive(true);

        po.anim_goodSkillMsg.gameObject.SetActive(false);
    }
}
