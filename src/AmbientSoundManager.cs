/*
 * Drives a looping ambient sea soundscape through three AudioSources with fixed roles: index 0
 * plays the ripple clip, 1 the seagull clip and 2 the foam clip. SetAudio picks one of two clip
 * sets and resets the volumes. AudioPlay then starts the ripple source and two coroutines that
 * replay the seagull and foam sources on their own timers, and the foam coroutine also re-fires
 * the particle systems. AudioStop halts every source and both coroutines.
 */
using UnityEngine;
using System.Collections;
public class AmbientSoundManager : MonoBehaviour {

    public AudioClip seaRipple01; 
    public AudioClip seaRipple02;

    public AudioClip seaFoam01;
    public AudioClip seaFoam02;

    public AudioClip seagull01;
    public AudioClip seagull02;

    public ParticleSystem[] formParticle;

    public AudioSource[] audioSource = new AudioSource[3];

    /// <summary>
    /// Call before AudioPlay so each source has a clip; it also resets any volume the seagull
    /// coroutine changed.
    /// </summary>
    public void SetAudio(bool isClear)
    {
        if (isClear)
        {
            audioSource[0].clip = seaRipple01;
            audioSource[1].clip = seagull01;
            audioSource[2].clip = seaFoam01;
        }
        else
        {
            audioSource[0].clip = seaRipple02;
            audioSource[1].clip = seagull02;
            audioSource[2].clip = seaFoam02;
        }
        audioSource[0].volume = 0.2f;
        audioSource[1].volume = 0.2f;
        audioSource[2].volume = 0.2f;
    }

    public void AudioPlay()
    {
        audioSource[0].Play();
        // These are started by name so that AudioStop can end them with the string overload of
        // StopCoroutine.
        StartCoroutine("FormVolumePlay");
        StartCoroutine("SeagullChangeVolumePlay");
    }

    public void AudioStop()
    {
        for (int i = 0; i < audioSource.Length; i++)
        {
            audioSource[i].Stop();
        }
        StopCoroutine("SeagullChangeVolumePlay");
        StopCoroutine("FormVolumePlay");
    }

    /// <summary>
    /// Plays the seagull clip in cycles of 3 to 5 plays, because integer Random.Range excludes its
    /// maximum. The first play is at 0.2 and the rest at 0.08 to 0.12. For example, with
    /// randomPlayCount 4, count 0 is loud, counts 1 to 3 are quiet, and count then reaches 4 and
    /// resets.
    /// </summary>
    IEnumerator SeagullChangeVolumePlay()
    {
        float volume = 1f;
        int count = 0;
        int randomPlayCount = 0;
        while (true)
        {
            if (count == 0)
            {
                audioSource[1].volume = 0.2f;
                randomPlayCount = Random.Range(3, 6);
            }
            else
            {
                volume = Random.Range(0.4f, 0.6f) * 0.2f;
                audioSource[1].volume = volume;
            }
            audioSource[1].Play();
            yield return new WaitForSeconds(audioSource[1].clip.length);
            count++;
            if (count >= randomPlayCount)
            {
                count = 0;
            }
        }
    }

    IEnumerator FormVolumePlay()
    {
        while (true)
        {
            for (int i = 0; i < formParticle.Length; i++)
                formParticle[i].Play();
            audioSource[2].Play();

            // Needs at least one formParticle entry, because the interval is the first system's
            // start lifetime.
            yield return new WaitForSeconds(formParticle[0].startLifetime);
        }
    }
}
