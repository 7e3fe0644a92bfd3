/*
 * Global game state, reached through the static manager instance. The instance is set in Awake so
 * that other scripts can use it in Start. It loads its counters from PlayerPrefs, saves each
 * change at once, counts play time once per scaled second, tracks the highest room reached, and
 * switches between normal and double speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager manager;
    public int RoomNum;
    public int RoomNum_Max;
    public int GamingTime;
    public int DeadTimes;
    public int GiftTimes;
    public bool GameClear;

    void Awake()
    {
        manager = this;
        LoadGameGM();
    }
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CountGamingTime());
    }

    // Update is called once per frame
    void Update()
    {
        // Only a higher room is saved, so the stored maximum only grows here.
        if (RoomNum > RoomNum_Max)
        {
            RoomNum_Max = RoomNum;
            PlayerPrefs.SetInt("RoomNum_Max", RoomNum_Max);
        }    
    }



    public void SetGameTimeSpeedUp()
    {
        // Double speed also halves the real time of every scaled WaitForSeconds, including the
        // play-time and gift countdowns.
        Time.timeScale = 2;
        GameObject.FindWithTag("Player").GetComponent<Animator>().SetFloat("RunSprint", 1);
    }
    public void SetGameTimeSpeedDown()
    {
        Time.timeScale = 1;
        GameObject.FindWithTag("Player").GetComponent<Animator>().SetFloat("RunSprint", 0);
    }
    private void LoadGameGM()
    {
        if (PlayerPrefs.HasKey("GameClearInt") && PlayerPrefs.GetInt("GameClearInt") == 1)
        {
            GameClear = true;
        }
        if (PlayerPrefs.HasKey("GamingTime")) { GamingTime = PlayerPrefs.GetInt("GamingTime"); }
        if (PlayerPrefs.HasKey("DeadTimes")) { DeadTimes = PlayerPrefs.GetInt("DeadTimes"); }
        if (PlayerPrefs.HasKey("GiftTimes")) { GiftTimes = PlayerPrefs.GetInt("GiftTimes"); }
        if (PlayerPrefs.HasKey("RoomNum_Max")) { RoomNum_Max = PlayerPrefs.GetInt("RoomNum_Max"); }
    }

    IEnumerator CountGamingTime()
    {
        // Uses scaled time, so at 2x the counter runs twice as fast in real seconds and it stops
        // while the time scale is 0.
        yield return new WaitForSeconds(1);
        GamingTime += 1;
        PlayerPrefs.SetInt("GamingTime", GamingTime);
        StartCoroutine(CountGamingTime());
    }


    public void AddDeadTime()
    {
        DeadTimes += 1;
        PlayerPrefs.SetInt("DeadTimes", DeadTimes);
    }

    public void AddGiftTime()
    {
        GiftTimes += 1;
        PlayerPrefs.SetInt("GiftTimes", GiftTimes);
    }

    public void GameIsClear()
    {
        GameClear = true;
        PlayerPrefs.SetInt("GameClearInt", 1);
    }

    public void ClearSave()
    {
        // The time scale is reset before reloading because it carries over across scene loads and
        // could still be 0 or 2.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
