/*
 * Runs one monster attack on a mine. Init builds the day's enemy wave in the deepest unlocked room
 * and pairs the enemies with that room's miners and manager. DoUpdate must then run every frame to
 * trade damage over time, while OnRoomTap and OnRoomAutoTap hit every living enemy at once. When a
 * room's hp reaches zero, the enemies walk to the next lower-index room and fight again. The event
 * ends through EndFight when no room is left, or through NextDay about one second after the last
 * enemy dies; both outcomes are logged to Firebase Analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class MonsterEvent
{
    /// <summary>
    /// Living enemies of this wave; dead ones are removed during taps and updates, and an empty
    /// list means the wave is beaten.
    /// </summary>
    public List<Enemy> listEnemy;
    private RoomController currentRoom;
    /// <summary>
    /// Room that last lost all its hp; RoomFail is called on it once the retreating enemies have
    /// walked off.
    /// </summary>
    private RoomController oldRoom;
    public int mineID;
    /// <summary>
    /// Base stats from Constant.GetMonsterData(day): hp is given to each spawned enemy, and damage
    /// is drained from the current room's hp per second.
    /// </summary>
    public float hp;
    public float damage;
    /// <summary>
    /// Index of currentRoom in the mine's listRoom; it only counts down, toward 0.
    /// </summary>
    public int roomID;
    int tapDamage;
    int day;
    /// <summary>
    /// Seconds spent waiting after the wave is cleared; NextDay runs once this reaches 1.
    /// </summary>
    float endWaitTime = 0;
    /// <summary>
    /// Number of rooms broken in this event, reported as room_break.
    /// </summary>
    int roomFail;
    bool canFight;
    bool endFight;
    public bool canTakeDamage;


    public void Init(int mineID, int day)
    {
        this.mineID = mineID;
        endFight = false;
        canFight = false;
        endWaitTime = 0;
        roomFail = 0;
        {
            // The vector packs damage in x and hp in y, so the stats must be read before
            // SpawnEnemy uses them.
            Vector2 monsterData = Constant.GetMonsterData(day);
            hp = monsterData.y;
            damage = monsterData.x;
        }

        this.day = day;
        RoomManager manager = GameManager.instance.listMine[mineID];
        listEnemy = new List<Enemy>();
        // Scans from the last room down, so the fight starts in the highest-index unlocked room.
        // SpawnEnemy below parents enemies under this room's model, so this must run first.
        for (int i = manager.listRoom.Count - 1; i >= 0; i--)
        {
            if (manager.listRoom[i].IsLock() == false)
            {
                currentRoom = manager.listRoom[i];

                roomID = i;
                break;
            }
        }

        string name = string.Empty;
        // Mines after the first use prefab names with the mine index appended, for example
        // "Enemy2" or "EnemyBoss2".
        if (GameManager.CurrentMineIndex >= 1)
        {
            name = GameManager.CurrentMineIndex.ToString();
        }

        // Every fifth day brings a single boss at multiplier 1. Other days bring five enemies with
        // multipliers 1, 1.2, 1.4, 1.6 and 1.8.
        if (day % 5 == 0)
        {
            SpawnEnemy(1, "EnemyBoss" + name);
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                SpawnEnemy(1 + i * 0.2f, "Enemy" + name);
            }
        }


        FightInCurrentRoom();
        tapDamage = (int)(DALVEREX_BaseGameDataMethodExtension.GetBaseTapDamage() * Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.TAP_DAMAGE));
    }
    /// <summary>
    /// Sets up the pairing of enemies with the room's miners and manager for one fight.
    /// canTakeDamage is reset to false here, so damage only starts flowing once something else sets
    /// it.
    /// </summary>
    private void FightInCurrentRoom()
    {
        canFight = true;
        currentRoom.InitFight();
        canTakeDamage = false;
        // The manager counts as one more fighter next to the miners.
        int countMiner = currentRoom.ListMiner.Count;
        if (currentRoom.GetManager != null)
        {
            countMiner++;
        }
        // With at least one fighter per enemy, enemy i is paired with miner i. Spare miners all
        // attack the last enemy at the last target position, and the manager attacks the first
        // enemy.
        if (countMiner >= listEnemy.Count)
        {
            Vector3 targetPos = Vector3.zero;
            for (int i = 0; i < listEnemy.Count; i++)
            {
                Enemy enemy = listEnemy[i];
                enemy.Init(currentRoom);

                targetPos = enemy.Fight();
                if (i < currentRoom.ListMiner.Count)
                {
                    currentRoom.ListMiner[i].Fight((int)currentRoom.damage, targetPos);
                    currentRoom.ListMiner[i].target = enemy;

                }
            }

            for (int i = listEnemy.Count; i < currentRoom.ListMiner.Count; i++)
            {
                currentRoom.ListMiner[i].Fight((int)currentRoom.damage, targetPos);
                currentRoom.ListMiner[i].target = listEnemy[listEnemy.Count - 1];
            }
            if (currentRoom.GetManager != null)
            {
                currentRoom.GetManager.Fight((int)currentRoom.damage, targetPos);
                currentRoom.GetManager.target = listEnemy[0];
            }
        }
        else
        {
            // With more enemies than fighters, consecutive enemies share a fighter. For example, 5
            // enemies against 1 miner plus a manager gives a scale of 5/2 = 2 and indexMaster
            // values 0,0,1,1,2. Enemies 0 and 1 go to miner 0, and enemies 2, 3 and 4 fall through
            // to the manager.
            int scale = listEnemy.Count / countMiner;
            Vector3 targetPos = Vector3.zero;
            for (int i = 0; i < listEnemy.Count; i++)
            {

                Enemy enemy = listEnemy[i];
                enemy.Init(currentRoom);

                int indexMaster = i / scale;
                if (indexMaster < currentRoom.ListMiner.Count)
                {
                    targetPos = currentRoom.ListMiner[indexMaster].Fight((int)currentRoom.damage);
                    // Each enemy stands just to the right of the position its fighter returned.
                    enemy.Fight(targetPos + Vector3.right * 0.1f);
                    enemy.target = currentRoom.ListMiner[indexMaster].transform;
                    currentRoom.ListMiner[indexMaster].target = enemy;
                }
                else if (currentRoom.GetManager != null)
                {

                    targetPos = currentRoom.GetManager.Fight((int)currentRoom.damage);
                    enemy.Fight(targetPos + Vector3.right * 0.1f);
                    enemy.target = currentRoom.GetManager.transform;
                    currentRoom.GetManager.target = enemy;

                }
                else
                {
                    enemy.Fight(targetPos + Vector3.right * 0.1f);
                    enemy.target = currentRoom.ListMiner[0].transform;
                }

            }
        }
    }
    /// <summary>
    /// The multiplier grows ×1.5 under the damage boost and ×1.25 with more than two active ad
    /// events. For example, tapDamage 10 with both gives (int)(10×1.875) = 18 per enemy.
    /// </summary>
    public void OnRoomTap(float multi = 1)
    {
        if (BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
        {
            multi *= 1.5f;
        }

        if(AdBoostController.instance.ActiveEventCount >2)
        {
            multi *= 1.25f;
        }

        int currentTapDamage = (int)(tapDamage * multi);
        // The event's own hp field is lowered by the unmultiplied tapDamage and floored at 0.
        hp = Mathf.Max(0, hp - tapDamage);
        Color color = new Color32(0, 204, 255, 255);
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].TakeDamage(currentTapDamage);
            Vector3 pos = listEnemy[i].transform.position + Vector3.up + Vector3.right * Random.Range(-1f, 1f);
            GameManager.instance.ShowTextDamage(currentTapDamage.ToString(), pos, color);
            if (listEnemy[i].hp <= 0)
            {
                // The step back keeps the loop from skipping the enemy that shifts into slot i.
                listEnemy.RemoveAt(i);
                i--;
            }
        }

      
    }
    /// <summary>
    /// Works like OnRoomTap, but the multiplied damage is also scaled by gunPackLevel, and the
    /// numbers are shown in yellow before the hit lands.
    /// </summary>
    public void OnRoomAutoTap(float multi = 1)
    {
        if (BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
        {
            multi *= 1.5f;
        }

        if (AdBoostController.instance.ActiveEventCount > 2)
        {
            multi *= 1.25f;
        }


        int currentTapDamage = (int)(tapDamage * multi);
        currentTapDamage *= GameManager.instance.gunPackLevel;
        hp = Mathf.Max(0, hp - tapDamage);
        Color color = new Color32(0, 204, 255, 255);
        for (int i = 0; i < listEnemy.Count; i++)
        {
            
            Vector3 pos = listEnemy[i].transform.position + Vector3.up + Vector3.right * Random.Range(-1f, 1f);
            GameManager.instance.ShowTextDamage(currentTapDamage.ToString(), pos, Color.yellow);
            listEnemy[i].TakeDamage(currentTapDamage);
            if (listEnemy[i].hp <= 0)
            {
                listEnemy.RemoveAt(i);
                i--;

            }
        }

    }

    private Enemy SpawnEnemy(float multi, string enemyName)
    {
        Transform t = MyPool.SpawnObj("Mine", enemyName, currentRoom.roomModel);
        t.localEulerAngles = Vector3.zero;
        t.localScale = Vector3.one;
        Enemy enemy = t.GetComponent<Enemy>();

        enemy.SetFightData(hp, multi, (int)damage);

        listEnemy.Add(enemy);
        return enemy;
    }
    /// <summary>
    /// Moves to the next lower-index room and returns false once room 0 has already been used,
    /// which marks the last room.
    /// </summary>
    public bool NextRoom()
    {
        RoomManager manager = GameManager.instance.listMine[mineID];
        if (roomID > 0)
        {
            roomID--;
            currentRoom = manager.listRoom[roomID];
            return true;
        }
        return false;
    }
    /// <summary>
    /// Call once per frame.
    /// </summary>
    public void DoUpdate()
    {
        if (canFight)
        {
            if (canTakeDamage)
            {
                // Damage is per second, scaled by frame time: the room loses the event's damage
                // and each living enemy loses the room's damage.
                currentRoom.hp = Mathf.Max(0, currentRoom.hp - damage * Time.deltaTime);
                float currentDamage = currentRoom.damage * Time.deltaTime;
                for (int i = 0; i < listEnemy.Count; i++)
                {
                    if (listEnemy[i].hp <= 0)
                    {
                        listEnemy.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        listEnemy[i].TakeDamage(currentDamage);
                    }
                }
            }

            {
                currentRoom.UpdateHealthBar();
                // A cleared wave is not finished here. With canFight false and an empty list, the
                // else branch below waits one second and then calls NextDay.
                if (listEnemy.Count <= 0)
                {
                    canFight = false;
                    endFight = true;
                }

                // When the room breaks, the enemies walk out. If NextRoom finds no room left,
                // endFight makes the retreat end the event as a loss.
                if (currentRoom.hp <= 0)
                {
                    canFight = false;
                    oldRoom = currentRoom;
                    oldRoom.RoomRun();
                    roomFail++;
                    if (NextRoom() == false)
                    {
                        endFight = true;
                    }
                    for (int i = 0; i < listEnemy.Count; i++)
                    {
                        listEnemy[i].Move();
                        canTakeDamage = false;
                    }
                }
            }
        }
        else
        {
            if (listEnemy.Count > 0)
            {
                // The enemies are treated as arrived only when every one of them has local x at or
                // below -1.
                bool canStop = false;
                for (int i = 0; i < listEnemy.Count; i++)
                {
                    if (listEnemy[i].transform.localPosition.x > -1)
                    {
                        canStop = true;

                    }
                    // On day 1, before the monster tutorial is done, an enemy crossing x < 0
                    // starts that tutorial.
                    if(GameManager.instance.tutorialView.isTutMonster== false)
                    {
                        if (listEnemy[i].transform.localPosition.x <  0 && day == 1)
                        {
                            GameManager.instance.tutorialView.StartTutMonster();

                        }
                    }
                }
                if(canStop== false)
                {
                    if (endFight)
                    {
                        // Status 0 logs the day as lost.
                        oldRoom.RoomFail();
                        EndFight();
                        LogDayInfo(0);
                    }
                    else
                    {
                        // Once the walk is done, the broken room is marked failed and the wave
                        // re-engages in the newly selected currentRoom.
                        canFight = true;
                        oldRoom.RoomFail();
                        FightInCurrentRoom();
                    }
                   
                }
            }
            else
            {
                if (endWaitTime >= 1)
                {
                    NextDay();
                }
                else
                {
                    endWaitTime += Time.deltaTime;
                }
            }
        }
    }
    /// <summary>
    /// Sends a Firebase "day" event with the day's result: 0 from the losing path and 1 from
    /// NextDay. Managers placed in rooms are counted in the first mine, whatever mineID is.
    /// </summary>
    void LogDayInfo(int status)
    {
        int managerCount = GameData.GetInstance().listManagerData.listManager.Count;
        int numberManagerInRoom = 0;
        for (int i = 0; i < GameManager.instance.listMine[0].listRoom.Count; i++)
        {
            if (GameManager.instance.listMine[0].listRoom[i].GetManager != null)
            {
                numberManagerInRoom++;
            }
        }
        int tapSkillLevel = Constant.GetSkill_CurrentUpgradeTime(Constant.SKILL_TYPE.TAP_DAMAGE);
        int damageSkillLevel = Constant.GetSkill_CurrentUpgradeTime(Constant.SKILL_TYPE.MANAGER_DAMAGE);
        int hpSkillLevel = Constant.GetSkill_CurrentUpgradeTime(Constant.SKILL_TYPE.MANAGER_HP);
        int resetTime = Constant.GetIntPref("reset_time", 0);

        Firebase.Analytics.Parameter[] parameters =
       {
            new Firebase.Analytics.Parameter("day_number", day),
            new Firebase.Analytics.Parameter("status", status),
            new Firebase.Analytics.Parameter("room_break", roomFail),
              new Firebase.Analytics.Parameter("number_manager_in_room", numberManagerInRoom),
              new Firebase.Analytics.Parameter("total_manager", managerCount),
                new Firebase.Analytics.Parameter("lv_skill_tap", tapSkillLevel),
                  new Firebase.Analytics.Parameter("lv_skill_control_manager", damageSkillLevel),
                    new Firebase.Analytics.Parameter("lv_skill_hp_manager", hpSkillLevel),
                    new Firebase.Analytics.Parameter("reset_time", resetTime)
        };
        Constant.LogFirebaseEvent("day", parameters);

    }
    /// <summary>
    /// Removes any remaining enemies and hands the mine back to GameManager as a finished event.
    /// </summary>
    public void EndFight()
    {
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].Deactive();
        }
        RoomManager manager = GameManager.instance.listMine[mineID];
        GameManager.instance.EndEvent(manager);
    }
    /// <summary>
    /// Success path: clears enemies, logs status 1 and lets GameManager advance the day for this
    /// mine.
    /// </summary>
    void NextDay()
    {
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].Deactive();
        }
        RoomManager manager = GameManager.instance.listMine[mineID];
        LogDayInfo(1);
        GameManager.instance.NextDay(manager);
    }
}
