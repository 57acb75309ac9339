/*
 * Drives a pooled dog that walks from x = -1 to a prisoner's miner, triggers that request's gift,
 * waits, then walks back off to the left and returns itself to the pool. Init must run before the
 * first Update, since movement reads targetRequest. State is isDone plus the waitTime timer. The
 * Animator model is spawned and despawned on its own by CheckVisible, so every model access checks
 * for null.
 */
using System;
using UnityEngine;

public class DogController : MonoBehaviour
{
    public Animator dogModel;
    public GameObject dogPoint;
    PrisonerRequest targetRequest;
    bool isDone = false;

    float waitTime = 0;

    protected float yBase = 0.33f;
    protected float zBase = -0.02f;
    protected float angelBase = 30;

    public void Init(PrisonerRequest pRequest)
    {
        targetRequest = pRequest;
        isDone = false;
        FirstAppear();
        waitTime = 0;
    }

    void FirstAppear()
    {
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        var pos = new Vector3(-1, UnityEngine.Random.Range(-0.3f, zBase), 0);
        pos.z = CaculateY(pos);
        transform.localPosition = pos;
    }

    /// <summary>
    /// Depth from height: yBase + tan(angelBase°) * (zBase - y). For y = -0.3 that is (-0.02 + 0.3)
    /// * 0.577 ≈ 0.162, plus 0.33 gives about 0.49; for y = zBase it is just 0.33.
    /// </summary>
    public float CaculateY(Vector3 pos)
    {
        var yIn = pos.y; //toạ độ y đã có
        var zIn = zBase - yIn; //khoảng cách z cần cộng
        var y1 = Mathf.Tan(angelBase * Mathf.Deg2Rad) * zIn; //độ cộng y
        var y2 = yBase + y1; // z = toạ độ y + y đã cộng
        return y2;
    }

    private void Update()
    {
        if (!isDone)
        {
            MoveToPrisoner();
        }
        else
        {
            // Waits 1.6 seconds after arrival before leaving; OnCancel presets waitTime to 1.6 to skip
            // the wait.
            if (waitTime < 1.6f)
            {
                waitTime += Time.deltaTime;
            }
            else
            {
                if (dogModel != null)
                {
                    dogModel.transform.localEulerAngles = Vector3.up * 180;
                }
                transform.localPosition += Vector3.left * Time.deltaTime / 3;
                // x = -1 is where FirstAppear places the dog, so it goes back to the pool once it
                // walks back past its starting column.
                if (transform.localPosition.x < -1)
                {
                    Deactive();
                    return;
                }
            }
        }

        CheckVisible();
    }

    void Deactive()
    {
        if (dogModel != null)
        {
            MyPool.DespawnObj("GamePool", dogModel.transform);
            dogModel = null;
        }

        MyPool.DespawnObj("GamePool", transform);
    }


    public void MoveToPrisoner()
    {
        var target = targetRequest.miner.transform.localPosition;

        // Walks at 0.4 units per second (1 / 2.5) and counts as arrived within 0.02 units.
        if (Vector3.Distance(target, transform.localPosition) < 0.02f)
        {
            OnDone();
        }
        else
        {
            var dir = (target - transform.localPosition).normalized;
            if (dogModel != null)
            {
                if (dir.x > 0)
                {
                    dogModel.transform.localEulerAngles = Vector3.zero;
                }
                else
                {
                    dogModel.transform.localEulerAngles = Vector3.up * 180;
                }
            }

            transform.localPosition += dir * Time.deltaTime / 2.5f;
        }
    }

    public void OnDone()
    {
        isDone = true;
        if (targetRequest.gameObject.activeInHierarchy)
        {
            targetRequest.SpawnGif();
        }

        if (dogModel != null)
        {
            dogModel.Play("idle");
        }
    }

    public void OnCancel()
    {
        // Only cancels a dog still walking; a dog already done keeps its current wait.
        if (!isDone)
        {
            isDone = true;
            waitTime = 1.6f;
        }
    }

    void CheckVisible()
    {
        // The model exists only while the dog's world y is within 13 units of 0.
        if (Mathf.Abs(transform.position.y) < 13)
        {
            if (dogModel == null)
            {
                var dogtrans = MyPool.SpawnObj("GamePool", "DogModel", dogPoint.transform);
                dogtrans.localPosition = Vector3.zero;
                dogtrans.localScale = Vector3.one;
                dogtrans.localEulerAngles = Vector3.zero;
                dogModel = dogtrans.GetComponent<Animator>();
            }
        }
        else
        {
            if (dogModel != null)
            {
                MyPool.DespawnObj("GamePool", dogModel.transform);
                dogModel = null;
            }
        }
    }
}
