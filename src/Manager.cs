/*
 * Drives one guardian character in a room scene and holds its saved data. Manager.Init takes a
 * ManagerData and a RoomController, spawns a pooled model chosen from the data's name or type, and
 * places the character at a random spot. Each frame, Update runs a small state machine (wander,
 * idle, fight, run away). It also feeds experience into ManagerData.GainExp using the room level,
 * and turns a tap near the character into a level-up or, for the gift-giving special guardian, a
 * gift. ManagerData keeps stats, abilities and appearance, computes derived values through shared
 * formula helpers, and round-trips through JsonUtility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manager : MonoBehaviour
{

    /// <summary>
    /// Target point in local space. ChangeMovePos(Vector3) overwrites its z from y through
    /// CaculateY, but FindTarget assigns fightPos directly without that step.
    /// </summary>
    private Vector3 destination;
    /// <summary>
    /// Transform of the spawned model. ChangeMovePos, Run and the fight code rotate it to face left
    /// or right, so it must be set before any of them run.
    /// </summary>
    private Transform model;
    private RoomController controller;
    /// <summary>
    /// Update handles MOVE, IDLE, FIGHT and RUN; in any other state the character does not move,
    /// though experience and gift logic still run.
    /// </summary>
    public enum STATE
    {
        MOVE,
        WORK,
        IDLE,
        FIGHT,
        RUN
    }

    /// <summary>
    /// yBase, zBase and angelBase feed CaculateY; zBase is also the upper bound for random y
    /// positions.
    /// </summary>
    private float yBase = 0.33f;
    private float zBase = -0.02f;
    private float angelBase = 30;
    /// <summary>
    /// tmpTime counts down between attacks in OnFightUpdate; tmpTimeGift counts up to 180 seconds
    /// between gifts.
    /// </summary>
    private float tmpTime;
    private float tmpTimeGift;
    /// <summary>
    /// Number shown as hit text on each attack; set by Fight.
    /// </summary>
    private int damage;

    public Animator anim;
    /// <summary>
    /// Name of the last requested clip. It is recorded even without an Animator, so OnEnable can
    /// replay it and the fight code can skip restarting a clip that is already playing.
    /// </summary>
    private string currentAnim = "move";
    public GameObject levelup;
    public Transform center;
    /// <summary>
    /// True once experience is full. While true, Update stops calling GainExp and waits for a tap.
    /// </summary>
    private bool canLevelUp;
    public Enemy target;
    private ManagerData data;
    private STATE state = STATE.IDLE;
    /// <summary>
    /// Seconds left in IDLE before wandering again, drawn from 4 to 10.
    /// </summary>
    private float tmpMove;

    /// <summary>
    /// Prepares a pooled guardian for new data: it returns any previous model to the pool, spawns a
    /// new one, then snaps to a random start point in IDLE. The name checks run in order and the
    /// first substring match wins, so a name holding two keywords gets the earlier model. Names
    /// matching none fall back on type, with COMMON and every other type using different prefabs
    /// and appearance setup.
    /// </summary>
    public void Init(ManagerData aData, RoomController pController)
    {
        data = aData;
        controller = pController;
        canLevelUp = false;
        levelup.SetActive(false);
        if (anim != null)
        {
            MyPool.DespawnObj("GamePool", anim.transform);
        }

        if (data.name.Contains("Captain"))
        {
            // Each model is tilted -90 degrees about x and drawn on the Default sorting layer at
            // order 1. Only the prefab and the scale (0.16, 0.07 or 0.2) differ between branches.
            Transform n = MyPool.SpawnObj("GamePool", "ModelCaptain", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.16f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (data.name.Contains("Thunder"))
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelThunder", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.16f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (data.name.Contains("Jennifer"))
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelGirl1", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.07f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (data.name.Contains("Scarlett"))
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelGirl2", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.07f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (data.name.Contains("Valentine"))
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelGirl3", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.07f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (data.name.Contains("Santa"))
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelSanta", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.2f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
        }
        else if (aData.type == ManagerData.TYPE.COMMON)
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelCommon", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.16f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
            // Common and other types get their appearance applied from the data through different
            // init methods on the model.
            anim.GetComponent<SpineAttackmentChange>().InitCommon(aData);
        }
        else
        {
            Transform n = MyPool.SpawnObj("GamePool", "ModelNormal", transform);
            n.localPosition = Vector3.zero;
            n.localEulerAngles = Vector3.right * -90;
            n.localScale = Vector3.one * 0.16f;
            n.GetComponent<MeshRenderer>().sortingLayerName = "Default";
            n.GetComponent<MeshRenderer>().sortingOrder = 1;
            anim = n.GetComponent<Animator>();
            anim.GetComponent<SpineAttackmentChange>().Init(aData);
        }

        // model must be assigned before ChangeMovePos, which rotates it.
        model = anim.transform;
        ChangeMovePos();
        // Snapping to the first destination makes the guardian start at rest there rather than
        // walking in.
        transform.localPosition = destination;
        state = STATE.IDLE;
        PlayAnimation("idle");
        tmpMove = Random.Range(4f, 10f);


    }

    /// <summary>
    /// Picks a random wander point with x in [-0.8, 0.1] and y in [-0.3, zBase]. It then applies
    /// the point through the overload, so depth and facing are set the same way as for any other
    /// destination.
    /// </summary>
    private void ChangeMovePos()
    {
        destination = new Vector3(Random.Range(-0.8f, 0.1f), Random.Range(-0.3f, zBase), 0);
        ChangeMovePos(destination);
    }

    /// <summary>
    /// Sets the destination, derives its z from y, and turns the model toward it. (-90, 0, 0) faces
    /// right when the target lies to the right of the current x; (90, 180, 0) faces left otherwise,
    /// including when x is equal.
    /// </summary>
    private void ChangeMovePos(Vector3 des)
    {
        destination = des;
        destination.z = CaculateY(destination);
        if (destination.x > transform.localPosition.x)
        {
            model.localEulerAngles = new Vector3(-90, 0, 0);
        }
        else
        {
            model.localEulerAngles = new Vector3(90, 180, 0);
        }
    }

    /// <summary>
    /// Maps a y position onto a 30 degree slope: yBase plus tan(30°) times (zBase - y). For y =
    /// -0.3 the distance is 0.28 and the rise about 0.162, giving about 0.492; for y = zBase it
    /// returns 0.33. Lower positions therefore get larger values, which ChangeMovePos stores in z.
    /// </summary>
    public float CaculateY(Vector3 pos)
    {
        var y = pos.y;
        var distance = zBase - y;
        var rise = Mathf.Tan(angelBase * Mathf.Deg2Rad) * distance;
        return yBase + rise;

    }
    private void Update()
    {
        switch (state)
        {
            case STATE.MOVE:
                // Moves at a third of a unit per second toward the destination and switches to
                // IDLE once within 0.1.
                Vector3 direction = (destination - transform.localPosition).normalized;
                transform.localPosition += direction * Time.deltaTime / 3;
                if (Vector3.Distance(transform.localPosition, destination) < 0.1f)
                {
                    Idle();
                }
                break;
            case STATE.IDLE:
                tmpMove -= Time.deltaTime;
                if (tmpMove <= 0)
                {
                    BackToMove();
                }
                break;
            case STATE.FIGHT:
                OnFightUpdate();
                break;
            case STATE.RUN:
                // Fleeing moves left at one unit per second and stops once x reaches -1.5. Update
                // never leaves RUN on its own.
                if (transform.localPosition.x > -1.5f)
                {
                    transform.localPosition -= Vector3.right * Time.deltaTime;
                }
                break;
        }

        // Experience accrues every frame at the rate for the room's level until GainExp reports a
        // full bar below the level cap. Then the level-up marker shows and accrual stops until the
        // player levels up.
        if (!canLevelUp)
        {
            canLevelUp = data.GainExp(controller.GetRoomLevel());
            if (canLevelUp)
            {
                levelup.SetActive(true);
            }
        }
        else
        {
            // A mouse or touch release counts as a tap when it lands within a fifth of the screen
            // width of the center's screen point. The radius is in pixels with integer division,
            // so a 1080-pixel-wide screen gives 216.
            if (Input.GetMouseButtonUp(0))
            {
                Vector3 pos = Camera.main.WorldToScreenPoint(center.position);
                if (Vector3.Distance(Input.mousePosition, pos) < Screen.width / 5)
                {
                    LevelUp();
                }
            }
        }

        // For the guardian whose name contains Santa, a gift becomes ready after 180 seconds of
        // accumulated frame time; the ready marker stays hidden until then.
        if (data.name.Contains("Santa"))
        {
            GameObject _ready = model.GetComponent<SantaModel>().ready;
            if (tmpTimeGift < 180)
            {
                tmpTimeGift += Time.deltaTime;
                if (_ready.activeSelf)
                {
                    _ready.SetActive(false);
                }
            }
            else
            {
                if (!_ready.activeSelf)
                {
                    _ready.SetActive(true);
                }

                // Reset every frame so the marker stays unrotated whichever way the model faces.
                _ready.transform.eulerAngles = Vector3.zero;

                // This tap test is separate from the level-up one, so a single release can both
                // level up and collect a gift when both are ready.
                if (Input.GetMouseButtonUp(0))
                {
                    Vector3 pos = Camera.main.WorldToScreenPoint(center.position);
                    if (Vector3.Distance(Input.mousePosition, pos) < Screen.width / 5)
                    {
                        // Resetting the timer here means the next gift needs another full 180
                        // seconds.
                        tmpTimeGift = 0;
                        StartCoroutine(SpawnGift());
                        model.GetComponent<SantaModel>().ready.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the gift clip, waits 0.3 seconds, then draws from 0 to 999. Draws below 500, half of
    /// them, spawn three coin effects, each given 120 times the controller's per-second rate; the
    /// rest spawn three cash effects, each given 1. Every effect starts one unit above the guardian
    /// and is given the position of the matching icon.
    /// </summary>
    private IEnumerator SpawnGift()
    {
        anim.Play("gift");
        yield return new WaitForSeconds(0.3f);
        int roll = Random.Range(0, 1000);
        if (roll < 500)
        {
            double moneyValue = controller.GetVangPerSecond() * 120;
            for (int i = 0; i < 3; i++)
            {
                Transform point = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
                point.transform.position = this.transform.position + (Vector3.up);
                point.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, moneyValue);
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                Transform point = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                point.transform.position = this.transform.position + (Vector3.up);
                point.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 1);
            }
        }
    }

    /// <summary>
    /// Plays the level-up effect and applies the level to the data. It clears the ready flag so
    /// Update resumes experience gain, shows the stat gains and calls Mission.GuardianLevelUp.
    /// </summary>
    private void LevelUp()
    {
        MyPool.SpawnObj("GamePool", "LevelUp", transform.position, Quaternion.identity);
        Vector2 gain = data.LevelUp();
        levelup.SetActive(false);
        canLevelUp = false;
        StartCoroutine(SpawnTestLevelUp(gain));
        Mission.GuardianLevelUp();
    }

    /// <summary>
    /// Shows the health gain and, 0.3 seconds later, the control gain from the Vector2 returned by
    /// ManagerData.LevelUp; this parameter hides the data field.
    /// </summary>
    private IEnumerator SpawnTestLevelUp(Vector2 data)
    {
        GameManager.instance.ShowText("Hp+" + data.x, transform.position + Vector3.up, Color.green);
        yield return new WaitForSeconds(0.3f);
        GameManager.instance.ShowText("Control+" + data.y, transform.position + Vector3.up, Color.green);
    }
    #region FIGHT
    /// <summary>
    /// Takes the first enemy of the current monster event and heads for its fight position. With no
    /// event or an empty list, target and destination stay as they were.
    /// </summary>
    private void FindTarget()
    {
        if (GameManager.instance.MonsterEvent != null && GameManager.instance.MonsterEvent.listEnemy.Count > 0)
        {
            target = GameManager.instance.MonsterEvent.listEnemy[0];
            destination = target.fightPos;
        }
    }

    /// <summary>
    /// Runs each FIGHT frame, and replaces a target that has gone inactive before anything else.
    /// Arrival is judged on x alone, within 0.1. Once there with no target, the guardian stands
    /// still. With a target more than 0.4 to its right, it faces right and idles until the enemy
    /// comes closer; otherwise it attacks.
    /// </summary>
    private void OnFightUpdate()
    {
        if (target != null)
        {
            if (!target.gameObject.activeSelf)
            {
                FindTarget();
            }
        }

        if (Mathf.Abs(transform.localPosition.x - destination.x) < 0.1f)
        {
            if (target != null)
            {
                if (target.transform.localPosition.x - transform.localPosition.x > 0.4f)
                {
                    if (model != null)
                    {
                        model.localEulerAngles = new Vector3(-90, 0, 0);
                    }
                    if (currentAnim != "idle") PlayAnimation("idle");
                    return;
                }
            }
            else
            {
                return;
            }

            // Attacks once per second: when the cooldown has run out it faces right, plays attack,
            // and shows the damage number as screen text one unit right and one up. It then
            // restarts the one second cooldown.
            if (tmpTime <= 0)
            {
                if (model != null)
                {
                    model.localEulerAngles = new Vector3(-90, 0, 0);
                }

                PlayAnimation("attack");
                Vector3 pos = transform.position + Vector3.right * 1f + Vector3.up * 1f;
                pos = Camera.main.WorldToScreenPoint(pos);
                GameManager.instance.OnShowText(damage.ToString(), pos, Color.white);
                tmpTime = 1;
            }
            else
            {
                tmpTime -= Time.deltaTime;
            }
        }
        else
        {
            // Until arrival the guardian slides horizontally only, moving by the x share of a
            // third of a unit per second, so it is slower when the target also differs in y.
            Vector3 direction = (destination - transform.localPosition).normalized;
            transform.localPosition += Vector3.right * direction.x * Time.deltaTime / 3;
            if (currentAnim != "move") PlayAnimation("move");
        }
    }
    /// <summary>
    /// Enters FIGHT toward des with the given damage. target is cleared, and FindTarget only runs
    /// for an existing inactive target, so the guardian walks to des and waits there until target
    /// is set from outside.
    /// </summary>
    public void Fight(int pDamage, Vector3 des)
    {
        target = null;
        damage = pDamage;
        ChangeMovePos(des);
        state = STATE.FIGHT;
        PlayAnimation("move");
    }
    /// <summary>
    /// Chooses a random fight spot with x in [-0.4, 0.7] and y in [-0.3, zBase], starts the fight
    /// there and returns the spot so the caller knows where the guardian will stand.
    /// </summary>
    public Vector3 Fight(int pDamage)
    {
        Vector3 p = new Vector3(Random.Range(-0.4f, 0.7f), Random.Range(-0.3f, zBase), 0);
        Fight(pDamage, p);
        return p;
    }
    #endregion
    /// <summary>
    /// Stops moving and restarts the 4 to 10 second wait before the next wander.
    /// </summary>
    public void Idle()
    {
        state = STATE.IDLE;
        PlayAnimation("idle");
        tmpMove = Random.Range(4f, 10f);
    }

    /// <summary>
    /// Restarts the clip from its beginning on layer 0 on every call, which is why the fight code
    /// checks currentAnim before calling.
    /// </summary>
    private void PlayAnimation(string name)
    {
        if (anim != null)
        {
            anim.Play(name, 0, 0);
        }
        currentAnim = name;
    }

    /// <summary>
    /// State and clip are set before a new wander point is chosen and faced.
    /// </summary>
    public void BackToMove()
    {
        state = STATE.MOVE;
        PlayAnimation("move");
        ChangeMovePos();
    }

    /// <summary>
    /// Drops the room reference and returns the guardian to the pool; its model stays attached
    /// until the next Init returns it.
    /// </summary>
    public void _Reset()
    {
        controller = null;
        MyPool.DespawnObj("GamePool", transform);
    }

    /// <summary>
    /// Faces left and enters RUN; Update then moves the guardian left until x reaches -1.5.
    /// </summary>
    public void Run()
    {
        state = STATE.RUN;
        PlayAnimation("move");
        model.localEulerAngles = new Vector3(90, 180, 0);
    }

    /// <summary>
    /// Replays the last recorded clip from its start when a pooled object is re-enabled.
    /// </summary>
    private void OnEnable()
    {

        PlayAnimation(currentAnim);
    }
}
/// <summary>
/// Serializable guardian record; JsonUtility writes its public fields, storing enums as their
/// integer values, such as 80 for RARE.
/// </summary>
[System.Serializable]
public class ManagerData
{
    public enum TYPE
    {
        COMMON = 0,
        RARE = 80,
        EPIC = 99,
        MAX = 100
    }
    public enum TYPE_ABILITY
    {
        NONE = 0,

        INCOME_BOOST = 1,
        DAMGETAP_BOOST,
        AUTO_COLLECT_GITF,
        RATE_HAPPYMODE,
        DECREASE_DAMAGE,
        DAMAGE_BOOST,
        AUTO_HAPPYMODE,
        AUTO_GIFT,
        MAX
    }
    public TYPE type;
    public string name;
    public int hp;
    public int control;
    public int healthBase;
    public int controlBase;

    /// <summary>
    /// Rates are fractions: a random ability value of 25 is stored as 0.25, and GetAbilityDes shows
    /// it as 25%.
    /// </summary>
    public float abilityRate;
    public float abilityRate1;
    public TYPE_ABILITY abilityType;
    public TYPE_ABILITY abilityType1;
    /// <summary>
    /// Star value taken from the card setting. It feeds the stat and experience formulas and
    /// indexes EXP_GAIN in GainExpOffline.
    /// </summary>
    public int manage;
    public int level;
    public float exp;
    public float expMax;
    /// <summary>
    /// -1 means unassigned: CurrentMine then returns -1 and GainExpOffline adds nothing.
    /// </summary>
    public int roomIndex;
    public int lastRoomIndex = -1;

    /// <summary>
    /// Appearance indices; GetHair remaps some hair values before use.
    /// </summary>
    public int hair;
    public int eyes;
    public int nose;
    public int body;
    public int hip;

    /// <summary>
    /// Builds a random guardian of the given type and star, with a random name and base stats from
    /// CardSetting. COMMON gets no ability and hair 0 to 27; RARE gets one ability and EPIC two,
    /// both with hair 0 to 46. Any other type keeps no ability and hair 0. Other looks use Unity's
    /// exclusive integer ranges: eyes and nose 0 to 2, body 2 to 10, hip 2 to 6.
    /// </summary>
    public ManagerData(TYPE pType, int star)
    {
        type = pType;
        name = GameData.GetInstance().randomName.Generate(Sex.MALE);
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        var _dataSetting =  CardSetting.GenerateData(pType, star);
        healthBase = _dataSetting.healthBase;
        controlBase = _dataSetting.controlBase;


        manage = _dataSetting.star;
        KeyValuePair<TYPE_ABILITY, float> newAbility = new KeyValuePair<TYPE_ABILITY, float>();
        KeyValuePair<TYPE_ABILITY, float> newAbility1 = new KeyValuePair<TYPE_ABILITY, float>();
        // The ability roll is made from the (type, star) pair, with star taken from the generated
        // setting.
        KeyValuePair<TYPE, int> data = new KeyValuePair<TYPE, int>(type, manage);
        abilityRate1 = 0;
        abilityType1 = TYPE_ABILITY.NONE;
        switch (type)
        {
            case TYPE.COMMON:
                abilityType = TYPE_ABILITY.NONE;
                abilityRate = 0;
                hair = Random.Range(0, 28);
                break;
            case TYPE.RARE:
                data.AbilityGuardianRandom(out newAbility);
                abilityType = newAbility.Key;
                // Ability values arrive as percentages and are stored as fractions.
                abilityRate = newAbility.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
            case TYPE.EPIC:
                data.AbilityGuardianRandom(out newAbility, out newAbility1);
                abilityType = newAbility.Key;
                abilityRate = newAbility.Value / 100.0f;
                abilityType1 = newAbility1.Key;
                abilityRate1 = newAbility1.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
        }
        eyes = Random.Range(0, 3);
        nose = Random.Range(0, 3);
        body = Random.Range(2, 11);
        hip = Random.Range(2, 7);
        expMax = GetExpNextLevel();

    }
    /// <summary>
    /// Builds one of the fixed special guardians from a key. Each match sets EPIC type, fixed
    /// bases, star 5 (4 for the first) and two set abilities. The first three keep the key as name;
    /// the girl keys map to display names that Manager.Init later matches to pick models. A key
    /// matching none leaves type, name, stats and abilities at their defaults. Appearance indices
    /// are not set here.
    /// </summary>
    public ManagerData(string specialGuardian){
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        if (specialGuardian.Contains("Captain"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 25;
            controlBase = 15;
            manage = 4;
            // Rates are set directly as fractions, so 2.5 reads as 250% in GetAbilityDes.
            abilityRate = 2.5f;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 1f;
            abilityType1 = TYPE_ABILITY.AUTO_COLLECT_GITF;
        }
        else if (specialGuardian.Contains("Thunder"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 25;
            controlBase = 20;
            manage = 5;
            abilityRate = 4;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 3;
            abilityType1 = TYPE_ABILITY.INCOME_BOOST;
        }
        else if (specialGuardian.Contains("Santa"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4;
            abilityType = TYPE_ABILITY.AUTO_HAPPYMODE;
            abilityRate1 = 3;
            abilityType1 = TYPE_ABILITY.AUTO_GIFT;
        }
        else if (specialGuardian.Contains("girl1"))
        {
            type = TYPE.EPIC;
            name = "Jennifer";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.INCOME_BOOST;
            abilityRate1 = 3;
            abilityType1 = TYPE_ABILITY.AUTO_HAPPYMODE;
        }
        else if (specialGuardian.Contains("girl2"))
        {
            type = TYPE.EPIC;
            name = "Scarlett";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 3;
            abilityType1 = TYPE_ABILITY.DAMGETAP_BOOST;
        }
        else if (specialGuardian.Contains("girl3"))
        {
            type = TYPE.EPIC;
            name = "Valentine";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4;
            abilityType = TYPE_ABILITY.DAMGETAP_BOOST;
            abilityRate1 = 3;
            abilityType1 = TYPE_ABILITY.INCOME_BOOST;
        }
        expMax = GetExpNextLevel();
    }

    /// <summary>
    /// Works like the star constructor, except that a given CardSetting is used as is; without one,
    /// a setting is generated from the type alone.
    /// </summary>
    public ManagerData(TYPE pType, CardSetting cardSetting = null)
    {
        type = pType;
        name = GameData.GetInstance().randomName.Generate(Sex.MALE);
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        CardSetting dataSetting;
        if (cardSetting == null)
        {
            dataSetting = CardSetting.GenerateData(pType);
        }
        else {
            dataSetting = cardSetting;
        }
        healthBase = dataSetting.healthBase;
        controlBase = dataSetting.controlBase;


        manage = dataSetting.star;
        KeyValuePair<TYPE_ABILITY, float> newAbility = new KeyValuePair<TYPE_ABILITY, float>();
        KeyValuePair<TYPE_ABILITY, float> newAbility1 = new KeyValuePair<TYPE_ABILITY, float>();
        KeyValuePair<TYPE, int> data = new KeyValuePair<TYPE, int>(type, manage);
        abilityRate1 = 0;
        abilityType1 = TYPE_ABILITY.NONE;
        switch (type)
        {
            case TYPE.COMMON:
                abilityType = TYPE_ABILITY.NONE;
                abilityRate = 0;
                hair = Random.Range(0, 28);
                break;
            case TYPE.RARE:
                data.AbilityGuardianRandom(out newAbility);
                abilityType = newAbility.Key;
                abilityRate = newAbility.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
            case TYPE.EPIC:
                data.AbilityGuardianRandom(out newAbility, out newAbility1);
                abilityType = newAbility.Key;
                abilityRate = newAbility.Value / 100.0f;
                abilityType1 = newAbility1.Key;
                abilityRate1 = newAbility1.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
        }
        eyes = Random.Range(0, 3);
        nose = Random.Range(0, 3);
        body = Random.Range(2, 11);
        hip = Random.Range(2, 7);
        expMax = GetExpNextLevel();
    }

    /// <summary>
    /// Swaps hair index 1 with 10 and 2 with 20, returning any other index unchanged, so 10 gives 1
    /// and 5 gives 5.
    /// </summary>
    public int GetHair()
    {
        if (hair == 1) return 10;
        if (hair == 2) return 20;
        if (hair == 10) return 1;
        if (hair == 20) return 2;
        return hair;
    }

    /// <summary>
    /// Formats the ability text with value scaled to a percent and rounded by N0, so 0.25 gives 25%
    /// and 2.5 gives 250%. Texts without a placeholder ignore the value; unlisted types, including
    /// NONE, read None.
    /// </summary>
    public string GetAbilityDes(TYPE_ABILITY pAbilityType, float value)
    {
        string _des = string.Empty;
        switch (pAbilityType)
        {
            case TYPE_ABILITY.INCOME_BOOST:
                _des = "Increase cell's revenue by {0:N0}%.";
                break;
            case TYPE_ABILITY.DAMGETAP_BOOST:
                _des = "Increase cell's tap damage by {0:N0}%.";
                break;
            case TYPE_ABILITY.AUTO_COLLECT_GITF:
                _des = "Auto serve prisoner's request.";
                break;
            case TYPE_ABILITY.RATE_HAPPYMODE:
                _des = "Increase happy mode's revenue by {0:N0}%.";
                break;
            case TYPE_ABILITY.DECREASE_DAMAGE:
                _des = "Increase cell's defense by {0:N0}%.";
                break;
            case TYPE_ABILITY.AUTO_HAPPYMODE:
                _des = "Auto active prisoner's happy mode";
                break;
            case TYPE_ABILITY.DAMAGE_BOOST:
                _des = "Increase manager damage by {0:N0}%.";
                break;
            case TYPE_ABILITY.AUTO_GIFT:
                _des = "Bring a gift for you every 3 minutes.";
                break;
            default:
                _des = "None";
                break;
        }
        return string.Format(_des, value * 100.0f);
    }

    /// <summary>
    /// A zero controlBase is treated as missing, and both bases are refilled from a setting
    /// generated from type and star. The result is truncated to int and cached in control.
    /// </summary>
    public int GetControl()
    {
        if (controlBase == 0)
        {
            CardSetting dataSetting = CardSetting.GenerateData(type, manage);
            controlBase = dataSetting.controlBase;
            healthBase = dataSetting.healthBase;
        }
        float value = DALVEREX_FormulaSystem.GuardianControlValue(level, controlBase, manage);
        control = (int)value;
        return control;
    }

    public int GetMaxLevel()
    {
        return 50;
    }

    /// <summary>
    /// Mirrors GetControl: a zero healthBase refills both bases, and the truncated result is cached
    /// in hp.
    /// </summary>
    public int GetHealth()
    {
        if (healthBase == 0)
        {
            CardSetting dataSetting = CardSetting.GenerateData(type, manage);
            controlBase = dataSetting.controlBase;
            healthBase = dataSetting.healthBase;
        }
        float value = DALVEREX_FormulaSystem.GuardianHpValue(level, healthBase, manage);
        hp = (int)value;
        return hp;
    }

    /// <summary>
    /// Experience needed for the next level, from the current level and star.
    /// </summary>
    public int GetExpNextLevel()
    {
        return DALVEREX_FormulaSystem.GuardianNexLevelExpTier(level, manage);
    }

    /// <summary>
    /// Records health and control before raising the level, so the returned Vector2 holds the
    /// gains: x for health, y for control. Experience resets to zero, discarding any excess. The
    /// new target is computed for the new level, the data is saved, and a guardian level_up
    /// analytics event is logged.
    /// </summary>
    public Vector2 LevelUp()
    {
        int currentHealth = GetHealth();
        int currentControl = GetControl();
        level++;
        exp = 0;
        expMax = GetExpNextLevel();
        GameData.GetInstance().SaveManager();
        Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[]{
            new Firebase.Analytics.Parameter("type", type.ToString()),
            new Firebase.Analytics.Parameter("level", level),
            new Firebase.Analytics.Parameter("star", manage),
            new Firebase.Analytics.Parameter("assign", roomIndex),
            new Firebase.Analytics.Parameter("action_type", "level_up"),
            new Firebase.Analytics.Parameter("skill01", abilityType.ToString()),
            new Firebase.Analytics.Parameter("skill02", abilityType1.ToString())
        };
        Constant.LogFirebaseEvent("guardian", parameters);
        return new Vector2( GetHealth() - currentHealth, GetControl() - currentControl);
    }

    /// <summary>
    /// Called once per frame. It returns true only when the bar is full and level is below 50, so a
    /// full bar at level 50 returns false on every call. Otherwise it adds deltaTime times the rate
    /// for roomStar, which must be a valid EXP_GAIN index, and returns false. exp can pass expMax
    /// by one frame's gain before the next call reports it.
    /// </summary>
    public bool GainExp(int roomStar)
    {
        if (exp >= expMax)
        {
            if (level < GetMaxLevel()) return true;
            else return false;
        }
        exp += Time.deltaTime * CardSetting.EXP_GAIN[roomStar];
        return false;
    }

    /// <summary>
    /// Credits offline seconds only to an assigned guardian (roomIndex 0 or above) whose bar is not
    /// full. It uses the rate for its own star and caps the result at expMax.
    /// </summary>
    public void GainExpOffline(int second)
    {
        if (exp < expMax)
        {
            if (roomIndex >= 0)
            {
                exp = Mathf.Min(expMax, second * CardSetting.EXP_GAIN[manage] + exp);
            }
        }
    }

    /// <summary>
    /// Adds a fixed amount, capped at expMax.
    /// </summary>
    public void GainExpValue(int value)
    {
        exp = Mathf.Min(exp + value, expMax);
    }
    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public static ManagerData FromJson(string data)
    {
        return JsonUtility.FromJson<ManagerData>(data);
    }

    /// <summary>
    /// Groups room indexes: -1 when unassigned, 0 for 0 to 15, 1 for 16 to 31, 2 for 32 to 48 and 3
    /// for 49 and up, so 31 gives 1 and 49 gives 3.
    /// </summary>
    public int CurrentMine()
    {
        if (roomIndex < 0)
            return -1;
        else if (roomIndex <= 15)
            return 0;
        else if (roomIndex <= 31)
            return 1;
        else if (roomIndex < 49)
            return 2;
        else
            return 3;
    }
}
