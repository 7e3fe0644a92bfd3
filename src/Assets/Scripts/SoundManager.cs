/*
 * Plays background music clips in turn, starting at a random index and wrapping at the end of the
 * array. BgmLoop fades a clip in to 0.6, holds until it nearly ends, fades it out, pauses one
 * second and starts itself again for the next clip. Stop methods call StopAllCoroutines, which
 * ends that chain and any game-end fade-in still running. Start silences both sources, sets the
 * mixer's exposed "BGM" and "SE" parameters to 0, and skips the loop once the game is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    public float BGMFadeTime = 1f;
    public AudioMixer audioMixer;
    AudioSource BGMSource;
    public AudioClip[] BGMS;
    int BGMIndex;
    public AudioSource GameEndBGM;

    // Start is called before the first frame update
    void Start()
    {
        BGMSource = GetComponent<AudioSource>();
        BGMSource.volume = 0;
        GameEndBGM.volume = 0;
        SetBGMVolume(0);
        SetSEVolume(0);
        BGMIndex = Random.Range(0, BGMS.Length);
        if (!GameManager.manager.GameClear)
        {
            StartCoroutine(BgmLoop());
        }  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator BgmLoop()
    {
        BGMSource.clip = BGMS[BGMIndex];
        BGMSource.Play();
        while (BGMSource.volume < .6f)
        {
            // Rising 0.6 per BGMFadeTime seconds reaches 0.6 in about BGMFadeTime seconds; the
            // loop overshoots slightly, so the next line pins the value.
            BGMSource.volume += .6f / BGMFadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        BGMSource.volume = .6f;

        // Waits the clip length minus two fade times: a 120 second clip with a fade of 1 waits 118
        // seconds.
        yield return new WaitForSeconds(BGMS[BGMIndex].length - BGMFadeTime - BGMFadeTime);

        while (BGMSource.volume > 0)
        {
            // Falls 1 per BGMFadeTime seconds, so from 0.6 the fade-out takes about 0.6 ×
            // BGMFadeTime.
            BGMSource.volume -= 1f / BGMFadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        BGMSource.volume = 0;
        // Advances the index and wraps from the last clip to 0.
        BGMIndex = BGMIndex == BGMS.Length - 1 ? 0 : BGMIndex + 1;
        BGMSource.Stop();
        yield return new WaitForSeconds(1f);
        // Starts a fresh coroutine instead of looping, so StopAllCoroutines ends the whole chain.
        StartCoroutine(BgmLoop());
    }
    IEnumerator GameEndBgmPlay()
    {
        GameEndBGM.Play();
        while (GameEndBGM.volume < 1)
        {
            GameEndBGM.volume += 1f / BGMFadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        GameEndBGM.volume = 1;
    }

    public void SetBGMStop()
    {
        // Stops every coroutine on this component, including a game-end fade-in.
        StopAllCoroutines();
        BGMSource.Stop();
        BGMSource.volume = 0;
    }

    public void SetBGMPlay()
    {
        StartCoroutine(BgmLoop());
    }

    public void SetBGMStopFade(float FadeTime)
    {
        StopAllCoroutines();
        StartCoroutine(BgmFadeStop(FadeTime));
    }

    IEnumerator BgmFadeStop(float FadeTime)
    {      
        while (BGMSource.volume > 0)
        {
            BGMSource.volume -= 1f / FadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        BGMSource.volume = 0;
        // Moves on so the next SetBGMPlay starts the following clip rather than the same one.
        BGMIndex = BGMIndex == BGMS.Length - 1 ? 0 : BGMIndex + 1;
        BGMSource.Stop();
    }

    public void SetGameEndBGMPlay()
    {
        StartCoroutine(GameEndBgmPlay());
    }

    public void SetBGMVolume(float volume)
    {
        // The mixer must expose parameters named "BGM" and "SE" for these calls to take effect.
        audioMixer.SetFloat("BGM", volume);
    }

    public void SetSEVolume(float volume)
    {
        audioMixer.SetFloat("SE", volume);
    }
}
