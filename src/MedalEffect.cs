/*
 * Animates one collectible medal: it bursts outward in a random direction, then eases toward a
 * target point and credits its value to a ResetView. If it is disabled before arriving, the value
 * goes straight to the stored total instead.
 */
using UnityEngine;

public class MedalEffect : MonoBehaviour
{
    private Vector3 point;
    private Vector2 firstVelocity;
    private float velocity;
    private float burstTime;
    private int value;

    private ResetView controller;

    /// <summary>
    /// Starts true, so a pooled object disabled before any Init credits nothing.
    /// </summary>
    private bool isCollect = true;

    public void Init(Vector3 point, int value, ResetView resetView)
    {
        this.point = point;
        firstVelocity = new Vector2(Random.Range(-1, 1.0f), Random.Range(-1, 1.0f)).normalized;
        velocity = Random.Range(3f, 6f);
        burstTime = Random.Range(0.5f, 1.0f);
        transform.localScale = Vector3.zero;
        this.value = value;
        controller = resetView;
        isCollect = false;
    }

    private void Update()
    {
        if (burstTime > 0)
        {
            burstTime -= Time.deltaTime;
            // Displacement shrinks as burstTime runs down, so the burst slows to a stop while
            // scale grows toward one.
            Vector2 newPos = firstVelocity * Time.deltaTime * velocity * burstTime;
            transform.position += new Vector3(newPos.x, newPos.y, 0);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 6);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, point, Time.deltaTime * 3);
            if (Vector3.Distance(transform.position, point) < 0.1f)
            {
                controller.AddMedal(value);
                GameManager.instance.AddTapEffect(point);
                Deactive();
            }
        }
    }

    private void OnDisable()
    {
        if (!isCollect)
        {
            VangManager.GetInstance().TotalHuyChuong += value;
            Deactive();
        }
    }

    private void Deactive()
    {
        isCollect = true;
        MyPool.DespawnObj("UI", transform);
    }
}
