/*
 * Applies the player's hits to whatever NowEnemy points at and plays level-up and hit effects.
 * Each hit rolls against Critical_total from PlayerManager and subtracts critical or normal damage
 * from the boss's or enemy's Health. It then plays the matching sound and effect and clamps Health
 * at 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.VFX;
public class PlayerController : MonoBehaviour
{
    public GameObject NowEnemy;
    public VisualEffect LVLUPVFX;
    public AudioSource LVLUPSound;
    public SpriteRenderer AttackFX1;
    public SpriteRenderer AttackFX2;
    public AudioClip AttackSoundN;
    public AudioClip AttackSoundC;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void LevelUpFX()
    {
        LVLUPVFX.Play();
        LVLUPSound.Play();
    }

    public void AttackAnimEvent()
    {
        NowEnemy.GetComponent<Animator>().SetTrigger("GetHit");
        // Critical_total works as a probability: 0.25 makes about one hit in four critical, 0 or
        // less makes none critical, and above 1 makes all critical.
        if (Random.Range(0.0f, 1.00f) < GetComponent<PlayerManager>().Critical_total)
        {
            // A BossManager on the target selects the boss branch; otherwise the target must carry
            // an EnemyManager.
            if (NowEnemy.GetComponent<BossManager>())
            {
                NowEnemy.GetComponent<BossManager>().Health -= GetComponent<PlayerManager>().CriticalDamage_total;
            }
            else
            {
                NowEnemy.GetComponent<EnemyManager>().Health -= GetComponent<PlayerManager>().CriticalDamage_total;
            }
            GetComponent<AudioSource>().PlayOneShot(AttackSoundC);
            StartCoroutine(AttackFXCri());
        }
        else
        {
            if (NowEnemy.GetComponent<BossManager>())
            {
                NowEnemy.GetComponent<BossManager>().Health -= GetComponent<PlayerManager>().Attack_total;
            }
            else
            {
                NowEnemy.GetComponent<EnemyManager>().Health -= GetComponent<PlayerManager>().Attack_total;
            }
            GetComponent<AudioSource>().PlayOneShot(AttackSoundN);
            StartCoroutine(AttackFXNormal());
        }
        // The clamp keeps the health text and bars from showing negative values.
        if (NowEnemy.GetComponent<BossManager>())
        {
            if (NowEnemy.GetComponent<BossManager>().Health <= 0)
            {
                NowEnemy.GetComponent<BossManager>().Health = 0;
            }
        }
        else
        {
            if (NowEnemy.GetComponent<EnemyManager>().Health <= 0)
            {
                NowEnemy.GetComponent<EnemyManager>().Health = 0;
            }
        }
    }
    IEnumerator AttackFXNormal()
    {
        AttackFX1.DOFade(1, 0.3f);
        yield return new WaitForSeconds(0.7f);
        AttackFX1.DOFade(0, 0.6f);
    }
    IEnumerator AttackFXCri()
    {
        AttackFX2.DOFade(1, 0.1f);
        // The shake lasts 0.3 s with strength 0.7, vibrato 10 and randomness 90, and fades out.
        // The camera is looked up by tag on every critical hit.
        GameObject.FindWithTag("MainCamera").GetComponent<Camera>().DOShakePosition(0.3f, 0.7f, 10, 90, true);
        yield return new WaitForSeconds(0.7f);
        AttackFX2.DOFade(0, 0.6f);
    }
}
