using UnityEngine;
using UnityEngine.UI;

public class TestShowText : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // GamingTime in seconds shown as hh:mm:ss; with integer seconds, 3725 shows 01:02:05.
        GetComponent<Text>().text = "总游戏时长：" + string.Format("{0:D2}:{1:D2}:{2:D2}", GameManager.manager.GamingTime / 3600, GameManager.manager.GamingTime % 3600 / 60, GameManager.manager.GamingTime % 3600 % 60) + 
            "\n礼包次数：" + GameManager.manager.GiftTimes + "\n死亡次数：" + GameManager.manager.DeadTimes+ "\n最远房间：" + GameManager.manager.RoomNum_Max;
    }
}
