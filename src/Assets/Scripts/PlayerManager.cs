/*
 * Tracks the player's level, experience and combat stats, and derives the effective totals from
 * them every frame. Update rebuilds every total from the base values, the timed additions and the
 * level-point allocations, and calls LevelUp once experience reaches the current cap. Each
 * level-up grants one allocation point plus one random stat reward, which the chosen panel shows
 * for five seconds before saving. Start must copy ATK into ATK_default before LoadGamePlayer runs,
 * so the point bonus is scaled from the inspector value rather than from the saved one. Allocation
 * methods save their counters themselves, and SaveGamePlayer saves the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    [Space(10)]
    public int Health = 1;
    public float LV;
    public float EXP;
    public float EXP_Max;
    public GameObject LVLUPRewardShow;
    public GameObject LVLUPRewardATK;
    public GameObject LVLUPRewardCT;
    public GameObject LVLUPRewardCTM;
    public GameObject LVLUPRewardATKR;
    public GameObject LVLUPRewardCTR;
    public GameObject GiftRewardShow;
    public GameObject GiftRewardATK;
    public GameObject GiftRewardCT;
    public GameObject GiftRewardCTM;
    public GameObject GiftRewardATKR;
    public GameObject GiftRewardCTR;

    #region//经验点存储
    /// <summary>
    /// Unspent level points, capped at 100 when granted; the next three fields count points already
    /// spent on attack, critical rate and critical multiplier.
    /// </summary>
    public int LVP;
    public int ATKP;
    public int CTP;
    public int CTMP;
    #endregion

    #region//ATK数值系统存储：
    [Space(10)]
    public float Attack_total;//总攻击力
    public float ATK;//\攻击力基础值
    float ATK_default;//\基础攻击力
    public float ATK_ADD;///攻击力增幅值
    public float ATK_LVPADD;
    public float ATK_R; // \攻击力增幅倍率
    public float ATK_R_ADD;// /攻击力增幅倍率附加值 
    #endregion

    #region//CT暴击率系统
    [Space(10)]
    public float Critical_total;//总暴击率
    public float CT; //\暴击率基础值
    public float CT_R = 1; // \暴击率增幅倍率
    public float CT_ADD; ///暴击率增幅附加值
    public float CT_LVPADD;
    public float CT_R_ADD; // /暴击率增幅附加倍率
    #endregion

    #region//暴击伤害系统
    [Space(5)]
    public float CriticalDamage_total;//总暴击伤害额
    public float CriticalMulti_total;//总暴击伤害倍率
    public float CTM; //\暴击倍率
    public float CTM_ADD; //\暴击倍率附加值
    public float CTM_LVPADD;
    public float CTM_FromCT;
    #endregion

    void Start()
    {
        // Captured before loading, so ATK_default keeps the inspector value even after ATK has
        // grown through saved rewards.
        ATK_default = ATK;
        LoadGamePlayer();
    }

    // Update is called once per frame
    void Update()
    {
        // The cap grows by 100 per level and stops at 2000: level 0 needs 200, level 5 needs 700,
        // and level 18 onward needs 2000.
        EXP_Max = Mathf.Clamp(200 + 100 * LV, 0, 2000);

        // Each attack point compounds by 21.7 percent over the default: with ATK_default 10 and
        // ATKP 2, 10 × 1.481089 − 10 gives about 4.81 bonus.
        ATK_LVPADD = ATK_default * Mathf.Pow(1.217f, ATKP) - ATK_default;
        // Each critical point adds 0.075, so the cap of 20 points gives 1.5.
        CT_LVPADD = CTP * 0.075f;
        CTM_LVPADD = CTMP * 10f;
        // Additions are summed before multiplying: ATK 10, no ATK_ADD, a bonus of 4.81 and a total
        // rate of 1 gives round(14.81) = 15.
        Attack_total = Mathf.Clamp(Mathf.Round((ATK + ATK_ADD + ATK_LVPADD) * (ATK_R + ATK_R_ADD)), 0, 1000000000);
        Critical_total = (CT + CT_ADD + CT_LVPADD) * (CT_R + CT_R_ADD);
        // Critical rate above 1 turns into extra multiplier: with CTM 2 and a total rate of 1.2, 2
        // × 0.2 × 5 adds 2.
        CTM_FromCT = Critical_total > 1 ? CTM * (Critical_total - 1f) * 5f : 0f;
        CriticalMulti_total = CTM + CTM_ADD + CTM_LVPADD + CTM_FromCT;
        CriticalDamage_total = Mathf.Clamp(Mathf.Round(Attack_total * CriticalMulti_total), 0, 10000000000);
        // At most one level per frame; if the remaining EXP still meets the new cap, the next
        // frame levels again, until level 100.
        if (EXP >= EXP_Max && LV < 100)
        {
            LevelUp();
        }
    }


    /// <summary>
    /// Subtracting the cap rather than zeroing keeps the surplus. PlayerController must be on the
    /// same GameObject.
    /// </summary>
    public void LevelUp()
    {
        EXP -= EXP_Max;
        LV += 1;
        GetComponent<PlayerController>().LevelUpFX();
        LevelUpTotelReward();
    }

    public void LevelUpTotelReward()
    {
        // Past 100 stored points no more are added, but the random reward below is still granted.
        if (LVP < 100)
        {
            LVP += 1;
        }
        LevelUpRandomReward(true);
    }

    /// <summary>
    /// isLVLUP picks which panel set shows the result: the level-up panels or the gift panels.
    /// Random.Range(1, 101) returns 1 to 100, so the roll gives 30 percent ATK ×1.1, 30 percent CT
    /// +0.015, 30 percent CTM +3, and 5 percent each for ATK_R and CT_R +0.01. In every branch one
    /// icon of the chosen set is switched on and its four siblings off.
    /// </summary>
    public void LevelUpRandomReward(bool isLVLUP)
    {
        int R = Random.Range(1, 101);
        if (R >= 1 && R <= 30)
        {
            ATK *= 1.1f;
            if (isLVLUP)
            {
                LVLUPRewardATK.SetActive(true);
                LVLUPRewardCT.SetActive(false);
                LVLUPRewardCTM.SetActive(false);
                LVLUPRewardATKR.SetActive(false);
                LVLUPRewardCTR.SetActive(false);
            }
            else
            {
                GiftRewardATK.SetActive(true);
                GiftRewardCT.SetActive(false);
                GiftRewardCTM.SetActive(false);
                GiftRewardATKR.SetActive(false);
                GiftRewardCTR.SetActive(false);
            }
        }
        else if (R >= 31 && R <= 60)
        {
            CT += 0.015f;
            if (isLVLUP)
            {
                LVLUPRewardATK.SetActive(false);
                LVLUPRewardCT.SetActive(true);
                LVLUPRewardCTM.SetActive(false);
                LVLUPRewardATKR.SetActive(false);
                LVLUPRewardCTR.SetActive(false);
            }
            else
            {
                GiftRewardATK.SetActive(false);
                GiftRewardCT.SetActive(true);
                GiftRewardCTM.SetActive(false);
                GiftRewardATKR.SetActive(false);
                GiftRewardCTR.SetActive(false);
            }
        }
        else if (R >= 61 && R <= 90)
        {
            CTM += 3f;
            if (isLVLUP)
            {
                LVLUPRewardATK.SetActive(false);
                LVLUPRewardCT.SetActive(false);
                LVLUPRewardCTM.SetActive(true);
                LVLUPRewardATKR.SetActive(false);
                LVLUPRewardCTR.SetActive(false);
            }
            else
            {
                GiftRewardATK.SetActive(false);
                GiftRewardCT.SetActive(false);
                GiftRewardCTM.SetActive(true);
                GiftRewardATKR.SetActive(false);
                GiftRewardCTR.SetActive(false);
            }  
        }
        else if (R >= 91 && R <= 95)
        {
            ATK_R += 0.01f;
            if (isLVLUP)
            {
                LVLUPRewardATK.SetActive(false);
                LVLUPRewardCT.SetActive(false);
                LVLUPRewardCTM.SetActive(false);
                LVLUPRewardATKR.SetActive(true);
                LVLUPRewardCTR.SetActive(false);
            }
            else
            {
                GiftRewardATK.SetActive(false);
                GiftRewardCT.SetActive(false);
                GiftRewardCTM.SetActive(false);
                GiftRewardATKR.SetActive(true);
                GiftRewardCTR.SetActive(false);
            }   
        }
        else if (R >= 95 && R <= 100)
        {
            CT_R += 0.01f;
            if (isLVLUP)
            {
                LVLUPRewardATK.SetActive(false);
                LVLUPRewardCT.SetActive(false);
                LVLUPRewardCTM.SetActive(false);
                LVLUPRewardATKR.SetActive(false);
                LVLUPRewardCTR.SetActive(true);
            }
            else
            {
                GiftRewardATK.SetActive(false);
                GiftRewardCT.SetActive(false);
                GiftRewardCTM.SetActive(false);
                GiftRewardATKR.SetActive(false);
                GiftRewardCTR.SetActive(true);
            }   
        }
        if (isLVLUP)
        {
            StartCoroutine(LvlupRewardShow());
        }
        else
        {
            StartCoroutine(GiftRewardshow());
        }
        // Point counters are not written here; the allocation methods persist them.
        SaveGamePlayer();
    }

    /// <summary>
    /// Shows the panel, then hides it and every icon after five unscaled seconds, so the timer
    /// still runs while time scale is zero.
    /// </summary>
    IEnumerator LvlupRewardShow()
    {
        LVLUPRewardShow.SetActive(true);
        yield return new WaitForSecondsRealtime(5f);
        LVLUPRewardATK.SetActive(false);
        LVLUPRewardCT.SetActive(false);
        LVLUPRewardCTM.SetActive(false);
        LVLUPRewardATKR.SetActive(false);
        LVLUPRewardCTR.SetActive(false);
        LVLUPRewardShow.SetActive(false);
    }

    IEnumerator GiftRewardshow()
    {
        GiftRewardShow.SetActive(true);
        yield return new WaitForSecondsRealtime(5f);
        GiftRewardATK.SetActive(false);
        GiftRewardCT.SetActive(false);
        GiftRewardCTM.SetActive(false);
        GiftRewardATKR.SetActive(false);
        GiftRewardCTR.SetActive(false);
        GiftRewardShow.SetActive(false);
    }

    /// <summary>
    /// Spends one point on attack, up to 60, and saves both counters at once. AddLVPtoCT caps at
    /// 20, and AddLVPtoCTM has no cap.
    /// </summary>
    public void AddLVPtoATK()
    {
        if (LVP > 0 && ATKP < 60)
        {
            ATKP += 1;
            LVP -= 1;
            PlayerPrefs.SetInt("LVP", LVP);
            PlayerPrefs.SetInt("ATKP", ATKP);
        }
    }

    public void AddLVPtoCT()
    {
        if (LVP > 0 && CTP < 20)
        {
            CTP += 1;
            LVP -= 1;
            PlayerPrefs.SetInt("LVP", LVP);
            PlayerPrefs.SetInt("CTP", CTP);
        }
    }

    public void AddLVPtoCTM()
    {
        if (LVP > 0)
        {
            CTMP += 1;
            LVP -= 1;
            PlayerPrefs.SetInt("LVP", LVP);
            PlayerPrefs.SetInt("CTMP", CTMP);
        }
    }

    public void ResetLVP()
    {
        // Returns every spent point to the pool before zeroing the counters.
        LVP += ATKP + CTP + CTMP;
        ATKP = 0;
        CTP = 0;
        CTMP = 0;
        PlayerPrefs.SetInt("LVP", LVP);
        PlayerPrefs.SetInt("ATKP", ATKP);
        PlayerPrefs.SetInt("CTP", CTP);
        PlayerPrefs.SetInt("CTMP", CTMP);
    }

    public void SaveGamePlayer()
    {
        PlayerPrefs.SetFloat("LV", LV);
        PlayerPrefs.SetFloat("EXP", EXP);
        PlayerPrefs.SetFloat("EXP_Max", EXP_Max);
        PlayerPrefs.SetInt("LVP", LVP);
        PlayerPrefs.SetFloat("ATK", ATK);
        PlayerPrefs.SetFloat("ATK_R", ATK_R);
        PlayerPrefs.SetFloat("CT", CT);
        PlayerPrefs.SetFloat("CT_R", CT_R);
        PlayerPrefs.SetFloat("CTM", CTM);
    }

    public void LoadGamePlayer()
    {
        // Only "LV" is checked: it is written by SaveGamePlayer, and each other value falls back
        // to its current field value when its key is missing.
        if (PlayerPrefs.HasKey("LV"))
        {
            LV = PlayerPrefs.GetFloat("LV", LV);
            EXP_Max = PlayerPrefs.GetFloat("EXP_Max", EXP_Max);
            EXP = PlayerPrefs.GetFloat("EXP", EXP);
            LVP = PlayerPrefs.GetInt("LVP", LVP);
            ATKP = PlayerPrefs.GetInt("ATKP", ATKP);
            CTP = PlayerPrefs.GetInt("CTP", CTP);
            CTMP = PlayerPrefs.GetInt("CTMP", CTMP);
            ATK = PlayerPrefs.GetFloat("ATK", ATK);
            ATK_R = PlayerPrefs.GetFloat("ATK_R", ATK_R);
            CT = PlayerPrefs.GetFloat("CT", CT);
            CT_R = PlayerPrefs.GetFloat("CT_R", CT_R);
            CTM = PlayerPrefs.GetFloat("CTM", CTM);
        }
    }
}
