/*
 * Drives the boss's health display and its scripted attack effects. Each frame it copies Health
 * into the text and bar, while PlayerController lowers Health from outside. The public methods
 * play or stop the sword effect, run a timed attack cutscene, and pick a screen-break animation
 * trigger from GameManager's clear flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.VFX;

public class BossManager : MonoBehaviour
{
    public Text Health_text;
    public Image Health_bar;

    public float Health = 10e9f;
    float Health_max = 10e9f;

    [Header("————")]
    public AudioSource BossBGM;
    public AudioSource BossBGM2;
    public VisualEffect SwordVFX;
    public SpriteRenderer BossAttackFX;
    public AudioSource BossAttackSE3;
    public Image WhiteScreen;
    public AudioSource DeadSE3;
    [Header("————")]
    public Animator ScreenAnim;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // 10e9f is 1e10. While health is at or above it, a fixed ten-digit string is shown;
        // otherwise a float string such as 1.5E+09 is expanded to plain digits.
        Health_text.text = Health >=10e9f ? "9999999999": NumberCount.counter.ChangeFloatToNormalByDecimal(Health.ToString());
        Health_bar.fillAmount = Health / Health_max;
    }


    public void PlaySwordVFX()
    {
        SwordVFX.Play();
    }

    public void StopSwordVFX()
    {
        SwordVFX.Stop();
    }

    public void BossAttackFXFade() // Boss打到关底画面
    {
        StartCoroutine(AttackFXFade());
    }
    /// <summary>
    /// Timeline: the music stops and the flash fades in over 0.1 s. After 1.5 s it fades out. After
    /// 0.5 s more, the white screen fades in over 1 s, and 1.2 s later it drops out.
    /// </summary>
    IEnumerator AttackFXFade()
    {
        BossBGM.Stop();
        BossBGM2.Stop();

        BossAttackFX.DOFade(1, 0.1f);
        GetComponent<AudioSource>().Play();
        BossAttackFX.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1.5f);
        BossAttackSE3.Play();
        BossAttackFX.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DeadSE3.Play();
        WhiteScreen.DOFade(1, 1f);
        yield return new WaitForSeconds(1.2f);
        WhiteScreen.DOFade(0, 0.1f);
    }

    public void ScreenBreak()
    {
        if (!GameManager.manager.GameClear)
        {
            ScreenAnim.SetTrigger("UpBroke");
        }
        else
        {
            ScreenAnim.SetTrigger("DownBroke");
        }
    }
}
