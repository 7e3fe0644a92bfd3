/*
 * Shows day, evening or night scenery by setting sprite alpha and light colour from the hour that
 * TimeAndDateManager reads. Hours 6 to 16 are day, 17 to 20 evening, and 21 to 23 or 0 to 5 night.
 * Start applies the current period instantly, while Update fades to a new period with DOTween over
 * ChangeTime seconds. The three flags record the period shown, so each transition starts once when
 * the hour crosses a boundary and not every frame. TimeAndDateManager.manager must be set before
 * Start, which its Awake does.
 */
using DG.Tweening;
using UnityEngine;

public class SkyController : MonoBehaviour
{
    public float ChangeTime = 1f;
    public SpriteRenderer[] DaySprite;
    /// <summary>
    /// Only one of the three flags is true once Start has run; each branch clears the other two.
    /// </summary>
    bool Day = false;
    public SpriteRenderer[] EveningSprite;
    bool Evening = false;
    public SpriteRenderer[] NightSprite;
    bool Night = false;
    public Light Light1;
    public Light Light2;
    public Color DayColor;
    public Color EveningColor;
    public Color NightColor;

    // Start is called before the first frame update
    void Start()
    {
        // All flags start false, so the matching Set method always runs here. Setting its flag
        // stops Update from fading the same period again on its first frame.
        if (TimeAndDateManager.manager.NowHour >= 06 && TimeAndDateManager.manager.NowHour <= 16)
        {
            if (Day == false)
            {
                SetDayTime();
                Evening = false;
                Night = false;
                Day = true;
            }
        }
        else if (TimeAndDateManager.manager.NowHour >= 17 && TimeAndDateManager.manager.NowHour <= 20)
        {
            if (Evening == false)
            {
                SetEveningTime();
                Night = false;
                Day = false;
                Evening = true;
            }
        }
        else if (TimeAndDateManager.manager.NowHour >= 21 && TimeAndDateManager.manager.NowHour <= 23 || TimeAndDateManager.manager.NowHour >= 00 && TimeAndDateManager.manager.NowHour <= 05)
        {
            if (Night == false)
            {
                SetNightTime();
                Evening = false;
                Day = false;
                Night = true;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Same boundaries as Start, but fading instead of snapping.
        if (TimeAndDateManager.manager.NowHour >= 06 && TimeAndDateManager.manager.NowHour <= 16)
        {
            if (Day == false)
            {
                ChangeDayTime();
                Evening = false;
                Night = false;
                Day = true;
            }
        }
        else if (TimeAndDateManager.manager.NowHour >= 17 && TimeAndDateManager.manager.NowHour <= 20)
        {
            if (Evening == false)
            {
                ChangeEveningTime();
                Night = false;
                Day = false;
                Evening = true;
            }
        }
        else if (TimeAndDateManager.manager.NowHour >= 21 && TimeAndDateManager.manager.NowHour <= 23 || TimeAndDateManager.manager.NowHour >= 00 && TimeAndDateManager.manager.NowHour <= 05)
        {
            if (Night == false)
            {
                ChangeNightTime();
                Evening = false;
                Day = false;
                Night = true;
            }
        }
    }

    /// <summary>
    /// Keeps each sprite's RGB and sets only alpha, 1 for the active set and 0 for the others.
    /// SetEveningTime and SetNightTime do the same for their own sets, and all three snap at once.
    /// </summary>
    [ContextMenu("白天")]
    public void SetDayTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].color = new Color(DaySprite[i].color.r, DaySprite[i].color.g, DaySprite[i].color.b, 1);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].color = new Color(EveningSprite[i].color.r, EveningSprite[i].color.g, EveningSprite[i].color.b, 0);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].color = new Color(NightSprite[i].color.r, NightSprite[i].color.g, NightSprite[i].color.b, 0);
        }
        Light1.color = DayColor;
        Light2.color = DayColor;
    }
    [ContextMenu("晨晚")]
    public void SetEveningTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].color = new Color(DaySprite[i].color.r, DaySprite[i].color.g, DaySprite[i].color.b, 0);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].color = new Color(EveningSprite[i].color.r, EveningSprite[i].color.g, EveningSprite[i].color.b, 1);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].color = new Color(NightSprite[i].color.r, NightSprite[i].color.g, NightSprite[i].color.b, 0);
        }
        Light1.color = EveningColor;
        Light2.color = EveningColor;
    }
    [ContextMenu("夜间")]
    public void SetNightTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].color = new Color(DaySprite[i].color.r, DaySprite[i].color.g, DaySprite[i].color.b, 0);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].color = new Color(EveningSprite[i].color.r, EveningSprite[i].color.g, EveningSprite[i].color.b, 0);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].color = new Color(NightSprite[i].color.r, NightSprite[i].color.g, NightSprite[i].color.b, 1);
        }
        Light1.color = NightColor;
        Light2.color = NightColor;
    }

    /// <summary>
    /// Tweens the same alpha and light targets as SetDayTime over ChangeTime seconds. Each fade
    /// targets an absolute value, so a fade that starts partway through still ends at 0 or 1.
    /// </summary>
    public void ChangeDayTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].DOFade(1, ChangeTime);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].DOFade(0, ChangeTime);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].DOFade(0, ChangeTime);
        }
        Light1.DOColor(DayColor, ChangeTime);
        Light2.DOColor(DayColor, ChangeTime);
    }
    public void ChangeEveningTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].DOFade(0, ChangeTime);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].DOFade(1, ChangeTime);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].DOFade(0, ChangeTime);
        }
        Light1.DOColor(EveningColor, ChangeTime);
        Light2.DOColor(EveningColor, ChangeTime);
    }
    public void ChangeNightTime()
    {
        for (int i = 0; i < DaySprite.Length; i++)
        {
            DaySprite[i].DOFade(0, ChangeTime);
        }
        for (int i = 0; i < EveningSprite.Length; i++)
        {
            EveningSprite[i].DOFade(0, ChangeTime);
        }
        for (int i = 0; i < NightSprite.Length; i++)
        {
            NightSprite[i].DOFade(1, ChangeTime);
        }
        Light1.DOColor(NightColor, ChangeTime);
        Light2.DOColor(NightColor, ChangeTime);
    }
}
