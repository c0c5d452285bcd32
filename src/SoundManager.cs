/*
 * Keeps one SoundManager alive across scene loads and reachable through the static ins field, and
 * sends game audio through a fixed set of AudioSources. bgmSource[0] carries the main music for
 * each scene, picked from bgms by scene name. bgmSource[1] plays shop or map music and is stopped
 * whenever the main music resumes. Named effects are looked up in the effects, shopSound and
 * myroomSound lists and played on the first idle commonSource entry. efxSource plays single clips
 * and loopSource plays one repeating sound.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public enum SCREEN_BGM
    {
        LOBBY,
        MAP,
        SHOP,
        GAME
    }
    
    [Serializable]
    public class Bgm
    {
        public string sceneName;
        public AudioClip clip;
        public float volume;
    }

    public List<Bgm> bgms;

    [Serializable]
    public class CommonEffect
    {
        public string effectName;
        public AudioClip clip;
    }

    public List<CommonEffect> effects;
    public List<CommonEffect> shopSound;
    public List<CommonEffect> myroomSound;
    
     public static SoundManager ins;

    public AudioSource efxSource;
    public AudioSource loopSource;
    public AudioSource[] commonSource;
    public AudioSource[] bgmSource;


    /// <summary>
    /// Starts the main music from bgms[0] at volume 0.2, so bgmSource needs at least one entry and
    /// bgms must not be empty.
    /// </summary>
    void Awake()
    {
       
        if (ins == null)
        {
            ins = this;
        }
        else if (ins != this)
        {
            Destroy(gameObject);
        }

        // Keeps this object when a new scene loads, so the music source carries on across scenes.
        DontDestroyOnLoad(gameObject);
        bgmSource[0].loop = true;
        bgmSource[0].volume = 0.2f;
        bgmSource[0].clip = bgms[0].clip;
        
        
        PlayMainBgm();
    }


    /// <summary>
    /// Runs after each scene load and switches the main music to the new scene's entry, except in
    /// the scene named "4_game".
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (!Application.loadedLevelName.Equals("4_game"))
        {
            InitDefaultBGM();
        }
    }

    public void InitDefaultBGM()
    {
        bgmSource[0].loop = true;
        
        // Find returns the first Bgm whose sceneName matches, or null if none does; on null the
        // current music keeps playing untouched.
        Bgm bgm = bgms.Find(x => x.sceneName == Application.loadedLevelName);
        if (bgm != null)
        {
            bgmSource[0].volume =  0.2f;
            // Restarts only when the clip changes, so two scenes that share a clip keep playing it
            // without starting over.
            if (bgm.clip != bgmSource[0].clip)
            {
                bgmSource[0].clip = bgm.clip;
                PlayMainBgm();
            }
            
        }
    }

    public void ChangeBgm(AudioClip clip, float volume, bool isLoop)
    {
        bgmSource[0].clip = clip;
        bgmSource[0].loop = isLoop;
        PlayMainBgm();
    }

    public void SetGameBGMVolume(float volume)
    {
        bgmSource[0].volume = volume;
    }

    public void SetVolume(float volume)
    {
        // Works on the first AudioSource that GetComponent finds on this GameObject, as getVolume
        // below does.
        this.GetComponent<AudioSource>().volume = volume;
    }

    public float getVolume()
    {
        return this.GetComponent<AudioSource>().volume;
    }

    /// <summary>
    /// Reads bgms[4], so bgms needs at least five entries; PlayMapBgm below reads bgms[2].
    /// </summary>
    public void PlayShopBgm()
    {
        bgmSource[0].Stop();
        bgmSource[1].loop = true;
        bgmSource[1].volume = 0.2f;
        bgmSource[1].clip = bgms[4].clip;
        bgmSource[1].Play();
    }

    public void PlayMapBgm()
    {
        bgmSource[0].Stop();
        bgmSource[1].loop =true;
        bgmSource[1].volume = 0.2f;
        bgmSource[1].clip = bgms[2].clip;
        bgmSource[1].Play();
    }
    /// <summary>
    /// Stops the secondary track first so that only one music source sounds, then plays the main
    /// source with its current clip.
    /// </summary>
    public void PlayMainBgm()
    {
        bgmSource[1].Stop();
        bgmSource[0].Play();
    }

    public void PlayEfx(AudioClip clip)
    {
        efxSource.clip = clip;
        efxSource.volume = 0.5f;
        efxSource.Play();
    }

    public void PlayEfxRandom(params AudioClip[] clips)
    {
        
    }

    /// <summary>
    /// PlayOneShot lets clips overlap on efxSource without replacing its clip, unlike PlayEfx,
    /// which cuts off the previous clip.
    /// </summary>
    public void PlaySoundOntShot(AudioClip clip)
    {
        efxSource.volume = 0.5f;
        efxSource.PlayOneShot(clip);
    }

    public void PlayLoopSound(AudioClip clip)
    {
        // Stops the old loop before swapping the clip, so only one looping sound plays at a time.
        loopSource.Stop();
        loopSource.loop = true;
        loopSource.clip = clip;
        loopSource.volume = 0.5f;
        loopSource.Play();
    }

    public void StopLoopSound()
    {
        loopSource.Stop();
    }
    
    /// <summary>
    /// Uses the first idle source and drops the request if every source is busy. For example, with
    /// three sources where source 0 is playing, the clip goes to source 1. An unknown name still
    /// ends the scan at the first idle source, so nothing plays.
    /// </summary>
    public void PlaySound(string name)
    {
        for (int i = 0; i < commonSource.Length; i++)
        {
            if (!commonSource[i].isPlaying)
            {
                CommonEffect effect = effects.Find(x => x.effectName.Equals(name));
                if (effect != null)
                {
                    commonSource[i].clip = effect.clip;
                    commonSource[i].volume =  0.5f;
                    commonSource[i].Play();
                }

                break;
            }
        }
    }


    /// <summary>
    /// Same first-idle-source scan as PlaySound, but it looks the name up in shopSound.
    /// </summary>
    public void PlaySoundShop(string name)
    {
        for (int i = 0; i < commonSource.Length; i++)
        {
            if (!commonSource[i].isPlaying)
            {
                CommonEffect effect = shopSound.Find(x => x.effectName.Equals(name));
                if (effect != null)
                {
                    commonSource[i].clip = effect.clip;
                    commonSource[i].volume = 0.5f;
                    commonSource[i].Play();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Same scan again, looking the name up in myroomSound.
    /// </summary>
    public void PlaySoundMyroom(string name)
    {
        for (int i = 0; i < commonSource.Length; i++)
        {
            if (!commonSource[i].isPlaying)
            {
                CommonEffect effect = myroomSound.Find(x => x.effectName.Equals(name));
                if (effect != null)
                {
                    commonSource[i].clip = effect.clip;
                    commonSource[i].volume = 0.5f;
                    commonSource[i].Play();
                }

                break;
            }
        }
    }


    /// <summary>
    /// Checks every playing source instead of stopping at the first match, so every copy of that
    /// clip is stopped.
    /// </summary>
    public void StopSoundMyroom(string name)
    {
        for (int i = 0; i < commonSource.Length; i++)
        {
            if (commonSource[i].isPlaying)
            {
                //사운드가 재생 중일때 실행
                CommonEffect effect = myroomSound.Find(x => x.effectName.Equals(name));
                if (effect != null && commonSource[i].clip == effect.clip)
                {
                    commonSource[i].Stop();
                }
            }
        }
    }

    public void StopBgm()
    {
        bgmSource[0].Stop();
        bgmSource[1].Stop();
    }

    public void PlayCommonSingle(AudioClip clip)
    {
        // Takes the first source that is not playing and plays the clip once on it without
        // assigning its clip; if all sources are busy, nothing plays.
        for (int i = 0; i < commonSource.Length; i++)
        {
            if (!commonSource[i].isPlaying)
            {
                commonSource[i].volume = 0.5f;
                commonSource[i].PlayOneShot(clip);
                break;
            }
        }
    }

    public void PlayCommonRandom(params AudioClip[] clips)
    {
        
    }

}
