/*
 * Publishes the local date and time through a static instance, refreshed every frame. Awake fills
 * the fields before any Start runs, so SkyController can read the hour in its own Start. The
 * values are whole numbers stored as floats.
 */
using UnityEngine;
using System;

public class TimeAndDateManager : MonoBehaviour
{
    public static TimeAndDateManager manager;
    public float NowYear;
    public float NowMonth;
    public float NowDay;
    public float NowHour;
    public float NowMin;
    public float NowSec;

    private void Awake()
    {
        // If several instances exist, the last one to wake replaces the static reference.
        manager = this;
        NowYear = DateTime.Now.Year;
        NowMonth = DateTime.Now.Month;
        NowDay = DateTime.Now.Day;
        NowHour = DateTime.Now.Hour;
        NowMin = DateTime.Now.Minute;
        NowSec = DateTime.Now.Second;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        NowYear = DateTime.Now.Year;
        NowMonth = DateTime.Now.Month;
        NowDay = DateTime.Now.Day;
        NowHour = DateTime.Now.Hour;
        NowMin = DateTime.Now.Minute;
        NowSec = DateTime.Now.Second;
    }
}
