/*
 * A prisoner in a cell, the base of MinerWorker, MinerMoving and MinerExploder; Manager is its
 * twin. Update runs the state: MOVE walks to a random spot and then works, WORK is the subclass's
 * own job, FIGHT walks to the enemy and strikes once a second, RUN walks off to the left; angry and
 * sleeping miners stand IDLE until the room calls Work. While it moves or works and has no open
 * request, the miner starts the room's next prisoner gift request once the room is happy enough.
 */
using UnityEngine;

public class Miner : MonoBehaviour
{
    public enum STATE
    {
        MOVE,
        WORK,
        IDLE,
        FIGHT,
        RUN
    }

    /// <summary>
    /// Target point in local space; its z is not chosen freely but set from the y by CaculateY in
    /// ChangeMovePos.
    /// </summary>
    protected Vector3 destination;
    protected Transform model;
    protected STATE state = STATE.IDLE;
    /// <summary>
    /// Facing: 1 is right and -1 is left, applied as the x scale of model.
    /// </summary>
    protected float rotation = 1;
    /// <summary>
    /// Multiplies walking speed in MoveToDes only; at 1 the miner walks a third of a unit per
    /// second.
    /// </summary>
    protected double animationSpeed = 1;
    /// <summary>
    /// Seconds of work left; Work sets it to a random 4 to 10.
    /// </summary>
    protected float timeMove;

    /// <summary>
    /// yBase, zBase and angelBase feed CaculateY; zBase is also the top of every random y range
    /// below.
    /// </summary>
    private float yBase = 0.33f;
    protected float zBase = -0.02f;
    private float angelBase = 30;

    public Animator anim;
    public Transform top;
    /// <summary>
    /// After Fight clears this, only FindTarget or an assignment from outside sets it again.
    /// </summary>
    [System.NonSerialized]
    public Enemy target;
    private string currentAnim = string.Empty;
    private RoomController controller;
    private PrisonerRequest request;
    /// <summary>
    /// Seconds until the next strike; a strike happens at zero or below and sets it back to 1.
    /// </summary>
    private float tmpTime;
    /// <summary>
    /// Used only as the number shown over a strike.
    /// </summary>
    private int damage;

    public RoomController Controller
    {
        get { return controller; }
    }

    /// <summary>
    /// Init must run before the first Update that sees MOVE or WORK, which calls
    /// controller.CanRequest. model is set before ChangeMovePos so the flip reaches it, and the
    /// miner is placed straight on the spot.
    /// </summary>
    public virtual void Init(RoomController pController)
    {
        controller = pController;
        request = null;
        model = anim.transform;
        ChangeMovePos(new Vector3(Random.Range(-0.8f, 0.7f), Random.Range(-0.3f, zBase), 0));
        transform.localPosition = destination;
        state = STATE.IDLE;
        PlayAnimation("idle");
    }

    private void Update()
    {
        switch (state)
        {
            case STATE.MOVE:
                OnMoveUpdate();
                break;
            case STATE.WORK:
                OnWorkdUpdate();
                break;
            case STATE.FIGHT:
                OnFightUpdate();
                break;
            case STATE.RUN:
                // Walks left one unit per second and stops once x reaches -1.5; nothing ends the
                // RUN state.
                if (transform.localPosition.x > -1.5f)
                {
                    transform.localPosition -= Vector3.right * Time.deltaTime;
                }
                break;
        }

        // A miner holds at most one open request, and EndRequest clears it.
        if ((state == STATE.MOVE || state == STATE.WORK) && request == null && controller.CanRequest())
        {
            StartRequest();
        }
    }

    private void StartRequest()
    {
        request = MyPool.SpawnObj("UI", "PrisonerRequest", GameManager.instance.requestView).GetComponent<PrisonerRequest>();
        // Init reads requestIndex before NextRequestIndex advances it, so each request gets its
        // own index.
        request.Init(this, controller, controller.requestIndex);
        GameManager.instance.listRequest.Add(request);
        controller.NextRequestIndex();
    }

    public void EndRequest()
    {
        request = null;
    }

    public virtual void Work()
    {
        state = STATE.WORK;
        PlayAnimation("work");
        timeMove = Random.Range(4, 10f);
    }

    public virtual void OnMoveUpdate()
    {
        // The 0.1 test is in 3D, so z must also arrive; MoveToDes moves z along with x and y.
        if (Vector3.Distance(transform.localPosition, destination) < 0.1f)
        {
            Work();
        }
        else
        {
            MoveToDes();
        }
    }

    public virtual void OnWorkdUpdate()
    {
        timeMove -= Time.deltaTime;
        if (timeMove <= 0)
        {
            BackToMove();
        }
    }

    protected void MoveToDes()
    {
        Vector3 offset = destination - transform.localPosition;
        // At 60 frames a second and animationSpeed 1, a step is about 0.0056.
        float step = Time.deltaTime / 3 * (float)animationSpeed;
        // The last step stops on the destination, so a long frame cannot jump past it.
        transform.localPosition = offset.magnitude <= step ? destination : transform.localPosition + offset.normalized * step;
    }

    protected void ChangeMovePos(Vector3 des)
    {
        destination = des;
        // Lower rows sit deeper. For y = -0.3, the distance is -0.02 + 0.3 = 0.28, the rise is tan
        // 30° × 0.28 ≈ 0.162, and z ≈ 0.492. For y = zBase, z is 0.33.
        destination.z = CaculateY(destination);
        // An equal x counts as a move to the left.
        rotation = destination.x > transform.localPosition.x ? 1 : -1;
        if (model != null)
            model.localScale = new Vector3(rotation, 1, 1);
    }

    public float CaculateY(Vector3 pos)
    {
        var y = pos.y;
        var distance = zBase - y;
        var rise = Mathf.Tan(angelBase * Mathf.Deg2Rad) * distance;
        return yBase + rise;
    }

    public void Angry()
    {
        state = STATE.IDLE;
        PlayAnimation("angry");
    }

    public void Sleep()
    {
        state = STATE.IDLE;
        PlayAnimation("sleep");
    }

    public void BackToMove()
    {
        state = STATE.MOVE;
        PlayAnimation("move");
        ChangeMovePos(new Vector3(Random.Range(-0.8f, 0.7f), Random.Range(-0.3f, zBase), 0));
    }

    public void Run()
    {
        state = STATE.RUN;
        PlayAnimation("move");
        rotation = -1;
        if (model != null)
            model.localScale = new Vector3(rotation, 1, 1);
    }

    #region FIGHT
    private void FindTarget()
    {
        // If the list is empty, target and destination stay as they were, and OnFightUpdate keeps
        // retrying each frame.
        if (GameManager.instance.MonsterEvent != null && GameManager.instance.MonsterEvent.listEnemy.Count > 0)
        {
            target = GameManager.instance.MonsterEvent.listEnemy[0];
            // Set directly rather than through ChangeMovePos, so neither z nor the facing changes
            // here.
            destination = target.fightPos;
        }
    }

    private void OnFightUpdate()
    {
        if (target != null && !target.gameObject.activeSelf)
        {
            FindTarget();
        }

        // Only x matters in a fight; y and z stay where they are.
        if (Mathf.Abs(transform.localPosition.x - destination.x) < 0.1f)
        {
            if (target == null)
                return;
            rotation = 1;
            if (model != null)
                model.localScale = new Vector3(rotation, 1, 1);
            // An enemy more than 0.4 to the right is out of reach, so the miner waits; any enemy
            // to its left counts as in reach.
            if (target.transform.localPosition.x - transform.localPosition.x > 0.4f)
            {
                PlayAnimation("idle");
                return;
            }

            if (tmpTime <= 0)
            {
                PlayAnimation("attack");
                // The damage text appears one unit right of and one unit above the miner, in
                // screen coordinates.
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
            Vector3 direction = (destination - transform.localPosition).normalized;
            // Moves along x only, at a third of a unit per second, without animationSpeed.
            transform.localPosition += Vector3.right * direction.x * Time.deltaTime / 3;
            PlayAnimation("move");
        }
    }

    public void Fight(int pDamage, Vector3 des)
    {
        target = null;
        damage = pDamage;
        // Sets z from the spot's y and turns the miner toward it before the walk.
        ChangeMovePos(des);
        state = STATE.FIGHT;
        PlayAnimation("move");
    }

    public Vector3 Fight(int pDamage)
    {
        // The x range starts at -0.4 rather than the -0.8 used elsewhere; the spot is returned to
        // the caller.
        Vector3 p = new Vector3(Random.Range(-0.4f, 0.7f), Random.Range(-0.3f, zBase), 0);
        Fight(pDamage, p);
        return p;
    }
    #endregion

    protected void PlayAnimation(string name)
    {
        // Work updates ask for their clip every frame; only a change restarts it.
        if (currentAnim == name)
            return;
        currentAnim = name;
        if (anim != null)
        {
            // Starts the clip from its beginning on layer 0.
            anim.Play(name, 0, 0);
        }
    }

    public virtual void Reset()
    {
        controller = null;
        // request is left as it is here; Init clears it when the miner is reused.
        MyPool.DespawnObj("GamePool", transform);
    }
}
