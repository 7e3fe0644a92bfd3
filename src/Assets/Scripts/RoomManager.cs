/*
 * Builds a room with random contents and moves rooms ahead of the player as they are entered.
 * RandomRoom toggles props, doors and towers. On the player's trigger entry the room fires its
 * event, resets its enemy, randomizes JumpTarget and moves it 75 units forward along z. When room
 * number 97 is reached it places BossRoom 39 units past RoomPoint instead. The first entry can be
 * exempted from the move through NotJumpFrist, and Reset restores that flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class RoomManager : MonoBehaviour
{
    public int RoomIndex;
    public Transform RoomPoint;
    public GameObject RoomEnemy;
    public GameObject[] Things_5050;
    public GameObject[] Things_595;
    public GameObject[] Doors;
    public GameObject[] Towers;
    public bool NotJumpFrist;
    /// <summary>
    /// Holds the start value of NotJumpFrist so Reset can restore it after the first entry clears
    /// it.
    /// </summary>
    bool NotJumpFrist_Clone;
    public Transform JumpTarget;
    public Transform BossRoom;
    public GameObject Boss;
    public UnityEvent RoomEvent;

    // Start is called before the first frame update
    void Start()
    {
        RandomRoom();
        NotJumpFrist_Clone = NotJumpFrist;
    }

    /// <summary>
    /// Each Things_5050 item shows with a one-in-two chance and each Things_595 item with one in
    /// twenty. The doors take one of three equal outcomes (first only, second only, both) and are
    /// never both hidden. In one roll of thirty, exactly one of the two towers shows. Doors and
    /// Towers need at least two entries.
    /// </summary>
    [ContextMenu("随机房间")]
    public void RandomRoom()
    {
        for (int i = 0; i < Things_5050.Length; i++)
        {
            bool R = Random.Range(0, 2) == 1;
            Things_5050[i].SetActive(R);
        }
        for (int i = 0; i < Things_595.Length; i++)
        {
            bool R = Random.Range(0, 20) == 0;
            Things_595[i].SetActive(R);
        }
        int r1 = Random.Range(0, 3);
        if (r1 == 0)
        {
            Doors[0].SetActive(true);
            Doors[1].SetActive(false);
        }
        else if (r1 == 1)
        {
            Doors[0].SetActive(false);
            Doors[1].SetActive(true);
        }
        else if (r1 == 2)
        {
            Doors[0].SetActive(true);
            Doors[1].SetActive(true);
        }
        if(Random.Range(0, 30) == 0)
        {
            bool R = Random.Range(0, 2) == 1;
            Towers[0].SetActive(R);
            Towers[1].SetActive(!R);
        }
        else
        {
            Towers[0].SetActive(false);
            Towers[1].SetActive(false);
        }
    }

    /// <summary>
    /// Turns every randomized object on, undoing RandomRoom.
    /// </summary>
    [ContextMenu("重置随机")]
    public void ResetRoom()
    {
        for (int i = 0; i < Things_5050.Length; i++)
        {
            Things_5050[i].SetActive(true);
        }
        for (int i = 0; i < Things_595.Length; i++)
        {
            Things_595[i].SetActive(true);
        }
        for (int i = 0; i < Doors.Length; i++)
        {
            Doors[i].SetActive(true);
        }
        for (int i = 0; i < Towers.Length; i++)
        {
            Towers[i].SetActive(true);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            //公共方法附加
            RoomEvent.Invoke();
     
            //跳房前置方法
            RoomEnemy.GetComponent<EnemyManager>().ResetHealth();
            // Puts the enemy's animator back to its idle state after its health is reset.
            RoomEnemy.GetComponent<Animator>().Play("idle");
            //位移
            if (NotJumpFrist)
            {
                NotJumpFrist = false;
            }
            else
            {
                // The target is randomized before it moves, so it arrives with new contents.
                JumpTarget.GetComponent<RoomManager>().RandomRoom();
                // Below 97 the target moves ahead, at 97 the boss room is placed, and above 97
                // nothing moves.
                if (GameManager.manager.RoomNum != 97)
                {
                    if (GameManager.manager.RoomNum < 97)
                    {
                        JumpTarget.position = new Vector3(JumpTarget.position.x, JumpTarget.position.y, JumpTarget.position.z + 75f);
                    }
                }
                else
                {
                    BossRoom.position = new Vector3(BossRoom.position.x, BossRoom.position.y, RoomPoint.position.z + 39f);
                }
            }
            // Runs on every player entry, including the exempted first one.
            other.GetComponent<PlayerController>().NowEnemy = RoomEnemy;
        }     
    }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        NotJumpFrist = NotJumpFrist_Clone;
    }
}
