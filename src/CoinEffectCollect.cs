/*
 * A coin that bursts out, then glides to the coin counter and credits its value on arrival (or
 * when it is switched off before it gets there). MedalEffect is its twin; TienEffectCollect its
 * cash form.
 */
using UnityEngine;

public class CoinEffectCollect : MonoBehaviour
{
    private Vector3 point;
    private Vector2 firstVelocity;
    private float velocity;
    private float burstTime;
    protected double value;

    private bool isCollect = true;

    public void Init(Vector3 point, double value)
    {
        this.point = point;
        firstVelocity = new Vector2(Random.Range(-1, 1.0f), Random.Range(-1, 1.0f)).normalized;
        velocity = Random.Range(3f, 6f);
        burstTime = Random.Range(0.5f, 1.0f);
        transform.localScale = Vector3.zero;
        this.value = value;
        isCollect = false;
    }

    private void Update()
    {
        if (burstTime > 0)
        {
            burstTime -= Time.deltaTime;
            Vector2 newPos = firstVelocity * Time.deltaTime * velocity * burstTime;
            transform.position += new Vector3(newPos.x, newPos.y, 0);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 6);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, point, Time.deltaTime * 3);
            if (Vector3.Distance(transform.position, point) < 0.1f)
            {
                Credit();
                GameManager.instance.AddTapEffect(point);
                Deactive();
            }
        }
    }

    private void OnDisable()
    {
        if (!isCollect)
        {
            Credit();
            Deactive();
        }
    }

    protected virtual void Credit()
    {
        VangManager.GetInstance().AddVangInstance(value);
    }

    private void Deactive()
    {
        isCollect = true;
        MyPool.DespawnObj("UI", transform);
    }
}
