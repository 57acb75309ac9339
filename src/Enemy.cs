/*
 * Drives one pooled monster from spawn to death. Init places it in a room facing left, and
 * SetFightData sets its health; then Move sends it drifting left, or Fight sends it to a fight
 * spot. Each frame Update acts on the state field: in the attack state the monster walks to its
 * destination, then attacks once every attackTime seconds. TakeDamage lowers hp and refreshes the
 * bar. Die plays the mine's death sound, counts the kill and returns the object to the pool a
 * second later. Init leaves state untouched, so Move or Fight must follow it.
 */
using UnityEngine;
using System;

public class Enemy : MonoBehaviour
{
    public HealthBar healthBar;
    public Animator anim;
    [NonSerialized]
    public Transform target;
    [NonSerialized]
    public Vector3 fightPos;

    /// <summary>
    /// Starts as IDLE, which Update ignores, until Move, Fight or Die changes it.
    /// </summary>
    private STATE state;

    private int damage;

    public float hp;
    public float hpMax;
    public float multiple;

    private Vector3 destination;
    private bool isMove;
    private float tmpTime;

    /// <summary>
    /// Constants for CaculateY; zBase also caps the random y in Init and Fight, so y falls between
    /// -0.3 and -0.02.
    /// </summary>
    private float yBase = 0.33f;
    private float zBase = -0.02f;
    private float angelBase = 30f;

    public int attackTime = 1;


    public void Init(RoomController aRoom)
    {
        transform.parent = aRoom.roomModel;
        Vector3 pos = new Vector3(UnityEngine.Random.Range(1.2f, 1.5f), UnityEngine.Random.Range(-0.3f, zBase), 0);
        // z is derived from y, so depth follows the vertical position.
        pos.z = CaculateY(pos);
        transform.localPosition = pos;
        anim.transform.localEulerAngles = new Vector3(-90, 0, 0);
        isMove = true;
        anim.SetBool("isMove", isMove);
        healthBar.gameObject.SetActive(true);
    }

    public void SetFightData(float hp, float pMulti, int damage)
    {
        this.hp = hp;
        multiple = pMulti;
        this.damage = damage;
        // hpMax takes the starting hp, which must be above zero or the health ratio divides by
        // zero.
        hpMax = hp;
        UpdateHpData();
    }

    public void UpdateHpData()
    {
        healthBar.UpdateHpInstance(hp / hpMax);
    }

    public void TakeDamage(float damage)
    {
        if (state == STATE.DIE) return;
        // Damage is scaled by multiple and clamped at zero: hp 100, damage 30 and multiple 1.5
        // give 55, a bar fill of 0.55.
        hp = Mathf.Max(0, hp - damage * multiple);
        if (hp <= 0)
        {
            Die();
        }
        else
        {
            healthBar.UpdateHpInstance(hp / hpMax);
        }
    }

    private void ChangeMovePos(Vector3 des)
    {
        destination = des;
        destination.z = CaculateY(destination);
        // Faces right when the destination lies to the right; otherwise it keeps the left-facing
        // spawn rotation.
        if (destination.x > transform.localPosition.x)
        {
            anim.transform.localEulerAngles = new Vector3(90, 180, 0);
        }
        else
        {
            anim.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
    }

    public float CaculateY(Vector3 pos)
    {
        float y = pos.y;
        float alpha = angelBase;
        // z = 0.33 + tan(30°) × (−0.02 − y): y = −0.3 gives about 0.33 + 0.577 × 0.28 ≈ 0.49, and
        // y = −0.02 gives 0.33.
        float distance = zBase - y;
        float rise = Mathf.Tan(alpha * Mathf.Deg2Rad) * distance;
        return yBase + rise;
    }

    public Vector3 Fight()
    {
        // Random fight spot, returned so the caller can reuse it.
        Vector3 des = new Vector3(UnityEngine.Random.Range(-0.4f, 0.7f), UnityEngine.Random.Range(-0.3f, zBase), 0);
        Fight(des);
        return des;
    }

    public void Fight(Vector3 des)
    {
        // Clearing target makes OnAttackUpdate walk to this fixed spot, stopping 0.1 to its right.
        target = null;
        fightPos = des;
        ChangeMovePos(des + Vector3.right * 0.1f);
        state = STATE.ATTACK;
        isMove = true;
        anim.SetBool("isMove", isMove);
    }

    public void Move()
    {
        state = STATE.MOVE;
        isMove = true;
        anim.SetBool("isMove", isMove);
        anim.Play("move");
    }

    public void Die()
    {
        healthBar.gameObject.SetActive(false);
        anim.Play("die");
        state = STATE.DIE;
        // Deactive runs one second later, leaving time for the die animation.
        Invoke("Deactive", 1);

        // Mines 0 and 1 have their own sounds; every other index uses the spider sound.
        switch(GameManager.CurrentMineIndex)
        {
            case 0:
                SoundManager.PlaySound("mummy");
                break;
            case 1:
                SoundManager.PlaySound("rinho");
                break;
            default:
                SoundManager.PlaySound("spider_death");
                break;
        }
        Mission.KillMonster(GameManager.CurrentMineIndex);
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case STATE.MOVE:
                {
                    // Drifts left at half a unit per second in local space, with no stopping
                    // point.
                    transform.localPosition += -Vector3.right * Time.deltaTime / 2;
                }
                break;
            case STATE.ATTACK:
                {
                    OnAttackUpdate();
                }
                break;
            case STATE.DIE:
                break;
        }
    }

    void OnAttackUpdate()
    {
        if (isMove)
        {
            if (target != null)
            {
                // A set target overrides the destination each frame, 0.2 to its right; this
                // destination's z is not passed through CaculateY.
                destination = target.localPosition + Vector3.right * 0.2f;
            }
            Vector3 direction = (destination - transform.localPosition).normalized;
            direction.Normalize();
            transform.localPosition += direction * Time.deltaTime / 2;


            // Within 0.1 of the destination it stops walking and the attack timer takes over.
            if (Vector3.Distance(transform.localPosition, destination) < 0.1f)
            {
                isMove = false;
                anim.SetBool("isMove", isMove);
            }
        }
        else
        {
            tmpTime += Time.deltaTime;
            if (tmpTime > attackTime)
            {
                // Subtracting instead of resetting keeps the overshoot: with attackTime 1 and
                // tmpTime 1.03, the next attack comes 0.97 seconds later.
                tmpTime -= attackTime;
                anim.Play("attack");
                if(GameManager.instance.MonsterEvent != null)
                    GameManager.instance.MonsterEvent.canTakeDamage = true;
                if (target != null)
                {
                    Vector3 posSpawn = target.transform.position + Vector3.up;
                    // The text is anchored one unit above the target and converted to screen space
                    // for the UI.
                    posSpawn = Camera.main.WorldToScreenPoint(posSpawn); 
                    GameManager.instance.OnShowText(damage.ToString(), posSpawn, Color.red);
                }
            }
        }
    }

    public void Deactive()
    {
        MyPool.DespawnObj("Mine", transform);
    }

    public enum STATE
    {
        IDLE,
        MOVE,
        ATTACK,
        DIE,
    }
}
