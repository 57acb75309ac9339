/*
 * Animates a pooled reward icon in two phases: a short burst in a random direction while it scales
 * up, then a glide toward a target point. On arrival it adds its value to the room, plays a sound,
 * spawns a tap effect and returns to the UI pool. Init resets all state, so reused objects start
 * fresh.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HappyEffect : MonoBehaviour
{
    private Vector3 point;
    private Vector2 firstVelocity;
    private float velocity;
    private float burstTime;
    private float value;
    private RoomController roomController;

	public void Init(Vector3 point, float value, RoomController roomController)
    {
        this.point = point;
        firstVelocity = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
        velocity = Random.Range(3.0f, 6.0f);
        burstTime = Random.Range(.5f, 1.0f);
        transform.localScale = Vector3.zero;
        this.value = value;
        this.roomController = roomController;
    }

    void Update()
    {
        if (burstTime > 0f)
        {
            burstTime -= Time.deltaTime;
            // Speed fades with the remaining burst time. For example, velocity 5 and burstTime 0.784 on
            // a 0.016 s frame move about 0.05 units.
            var step = firstVelocity * Time.deltaTime * velocity * burstTime * 0.8f;
            transform.position = transform.position + new Vector3(step.x, step.y, 0f);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 6f);
        }
        else
        {
            // Compares localPosition with point, so point is in the parent's space.
            transform.localPosition = Vector3.Lerp(transform.localPosition, point, Time.deltaTime * 3f);
            if (Vector3.Distance(transform.localPosition, point) < .5f)
            {
                OnDoneMove();
                GameManager.instance.AddTapEffect(transform.position);
                Deactive();
            }
        }
    }

    public virtual void OnDoneMove()
    {
        roomController.AddHappy(value);
        SoundManager.PlaySound("item");
    }

    private void Deactive()
    {
        MyPool.DespawnObj("UI", transform);
    }
}
