/*
 * When the player enters this trigger, the boss's health resets to full and the player's current
 * enemy becomes the boss. The normal music then fades out, and two boss tracks start after 1.5 s
 * and ramp up side by side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossRoomManager : MonoBehaviour
{
    public GameObject Boss;
    public AudioSource BGM;
    public AudioSource BossBGM;
    public AudioSource BossBGM2;
    public float BGMFadeTime = 1;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Boss.GetComponent<BossManager>().Health = 10e9f;
            other.GetComponent<PlayerController>().NowEnemy = Boss;

            BGM.GetComponent<SoundManager>().SetBGMStopFade(0.5f);
            StartCoroutine(BgmBossPlay1());
            StartCoroutine(BgmBossPlay2());
        }
    }

    IEnumerator BgmBossPlay1()
    {
        yield return new WaitForSeconds(1.5f);
        BossBGM.Play();
        // Each step adds the target divided by BGMFadeTime, times deltaTime, so the ramp takes
        // about BGMFadeTime seconds (0.5 per second with 1 s). The loop stops once the target is
        // passed, so the next line snaps the volume to the exact target.
        while (BossBGM.volume < 0.5f)
        {
            BossBGM.volume += 0.5f / BGMFadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        BossBGM.volume = 0.5f;
    }

    IEnumerator BgmBossPlay2()
    {
        yield return new WaitForSeconds(1.5f);
        BossBGM2.Play();
        while (BossBGM2.volume < 0.9f)
        {
            BossBGM2.volume += 0.9f / BGMFadeTime * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        BossBGM2.volume = 0.9f;
    }
}
