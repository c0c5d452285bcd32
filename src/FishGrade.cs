/*
 * Plays a grade reveal on one of five animators, picked by a number from 1 to 5, then an effect
 * animation, then a callback. SetGrade starts the PlayAnim coroutine, which waits out each clip's
 * length and plays two sounds along the way. The isAnimPlay flag, shared with Init, stops Init
 * from hiding the animators mid-sequence. EndAudio cuts the sequence short and resets the display.
 */
using UnityEngine;
using System.Collections;

public class FishGrade : MonoBehaviour
{
    public delegate void GradeAnimEndDelegate();

    /// <summary>
    /// Write-only; assigning replaces any earlier callback instead of adding to it.
    /// </summary>
    public GradeAnimEndDelegate OnGradeAnimEnd
    {
        set { endDelegate = value; }
    }

    public GradeAnimEndDelegate endDelegate;
    public Animator gradeC;
    public Animator gradeB;
    public Animator gradeA;
    public Animator gradeS;
    public Animator gradeSS;

    public Animator ef;

    public AudioSource[] audios;

    bool isAnimPlay = false;

    public void Init()
    {
        if (isAnimPlay)
        {
            return;
        }

        ef.gameObject.SetActive(false);

        gradeC.gameObject.SetActive(false);
        gradeB.gameObject.SetActive(false);
        gradeA.gameObject.SetActive(false);
        gradeS.gameObject.SetActive(false);
        gradeSS.gameObject.SetActive(false);
    }

    public void SetGrade(int grade)
    {
        isAnimPlay = true;
        print("SetGrade - : " + grade);
        // Stopping by string name affects only coroutines started by name, which is why every
        // start below also uses the string form.
        StopCoroutine("PlayAnim");
        // Values 1 to 5 map to C, B, A, S and SS; any other value starts no animation.
        if (grade == 1)
        {
            gradeC.gameObject.SetActive(true);
            StartCoroutine("PlayAnim", gradeC);
        }
        else if (grade == 2)
        {
            gradeB.gameObject.SetActive(true);
            StartCoroutine("PlayAnim", gradeB);
        }
        else if (grade == 3)
        {
            gradeA.gameObject.SetActive(true);
            StartCoroutine("PlayAnim", gradeA);
        }
        else if (grade == 4)
        {
            gradeS.gameObject.SetActive(true);
            StartCoroutine("PlayAnim", gradeS);
        }
        else if (grade == 5)
        {
            gradeSS.gameObject.SetActive(true);
            StartCoroutine("PlayAnim", gradeSS);
        }
    }

    IEnumerator PlayAnim(Animator anim)
    {

        anim.Play("Grade_ani",0, 0f);
        Invoke("PlayGradeSound", 0.1f);

        // Waiting one fixed step lets the animator enter the restarted state, so the length read
        // next belongs to this clip.
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
        ef.gameObject.SetActive(true);
        ef.Play("Grade_Ef_ani 1",0, 0f);
        audios[1].Play();

        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(ef.GetCurrentAnimatorStateInfo(0).length);

        // Reached only after both the grade clip and the effect clip have run their full lengths.
        endDelegate();

        isAnimPlay = false;

        yield return null;
    }

    void PlayGradeSound()
    {
        audios[0].Play();
    }

    public void EndAudio()
    {
        for (int i = 0; i < audios.Length; i++)
        {
            audios[i].Stop();
        }

        StopCoroutine("PlayAnim");

        // The flag is cleared first so Init is not skipped by its own guard.
        isAnimPlay = false;
        Init();
    }
}
