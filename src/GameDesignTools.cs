/*
 * Keyboard test tool. Key 2 toggles the time scale between 1 and speepUpTime, key 1 toggles pause,
 * and A/S/D/F each send a 1.0 tap to the active monster event. Once a second of game time it
 * clicks every room seven times, and it shows the elapsed game time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDesignTools : MonoBehaviour
{
    public Text textTime;

    public float speepUpTime = 20;
    public int timeTap = 5;
    float speedTap;
    float totalTime = 0;
    bool isSpeedUp = false;
    bool isPause = false;
    private void Awake()
    {
        // timeTap 5 gives speedTap 0.2. Awake then schedules this component's own game object for
        // destruction.
        speedTap = 1.0f / timeTap;
        Destroy(gameObject);
    }
    float timer;
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Time.timeScale = isSpeedUp ? 1 : speepUpTime;
            isSpeedUp = isSpeedUp ? false : true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Time.timeScale = isPause ? 1 : 0;
            isPause = isPause ? false : true;
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            if (GameManager.instance.MonsterEvent != null)
            {
                GameManager.instance.MonsterEvent.OnRoomTap(1.0f);
            }
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            if (GameManager.instance.MonsterEvent != null)
            {
                GameManager.instance.MonsterEvent.OnRoomTap(1.0f);
            }
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            if (GameManager.instance.MonsterEvent != null)
            {
                GameManager.instance.MonsterEvent.OnRoomTap(1.0f);
            }
        }
        if (Input.GetKeyDown(KeyCode.F)) {
            if (GameManager.instance.MonsterEvent != null)
            {
                GameManager.instance.MonsterEvent.OnRoomTap(1.0f);
            }
        }

        timer += Time.deltaTime;
        // The timer resets to 0 instead of subtracting one second. Because deltaTime follows the
        // time scale, speeding up makes the room clicks fire more often in real time.
        if (timer > 1.0f)
        {
            timer = 0;
            // Searches the whole scene for active RoomController objects on each firing.
            RoomController[] objList = FindObjectsOfType<RoomController>();
            for (int i = 0; i < objList.Length; i++)
            {
                objList[i].RoomClick();
                objList[i].RoomClick();
                objList[i].RoomClick();
                objList[i].RoomClick();
                objList[i].RoomClick();
                objList[i].RoomClick();
                objList[i].RoomClick();
            }
        }


        totalTime += Time.deltaTime;
        // totalTime sums scaled deltaTime, so it measures game time and stops while paused. The
        // seconds part is the leftover after whole minutes and is rounded by "00", so 125.7 shows
        // "00:02:06".
        textTime.text = Mathf.FloorToInt((totalTime / 60) / 60).ToString("00") + ":" + (Mathf.FloorToInt((totalTime / 60)) % 60).ToString("00") + ":" + (totalTime - (Mathf.FloorToInt((totalTime / 60)) * 60)).ToString("00");
    }
}
