/*
 * Walks a sprite along one of ten named waypoint paths at a fixed speed, picking a facing sprite
 * from the direction of travel. Init chooses a random path, a start point and an image index, then
 * places the object there; Update steps toward the current point and advances the index when close
 * enough. At the path's end Update calls Init again, this time starting at the first point. The
 * Position setter swaps sprite and horizontal flip only when the facing actually changes.
 */
using UnityEngine;

public class MyMovingObj : MonoBehaviour
{
    public enum POSITION
    {
        NONE,
        DOWN_LEFT,
        DOWN_RIGHT,
        UP_LEFT,
        UP_RIGHT
    }

    Alrelix.PathData pathData;

    public Sprite[] down;
    public Sprite[] up;

    public SpriteRenderer model;
    public float speed;

    private int currentIndex;
    private int imageIndex;

    public POSITION position;
    public POSITION Position
    {
        get { return position; }
        set
        {
            if (position != value)
            {
                position = value;
                switch (position)
                {
                    case POSITION.DOWN_LEFT:
                        model.sprite = down[imageIndex];
                        // Down sprites face left as drawn and up sprites face right, so a -1 x
                        // scale mirrors them to the other side.
                        model.transform.localScale = new Vector3(1, 1, 1);
                        break;
                    case POSITION.DOWN_RIGHT:
                        model.sprite = down[imageIndex];
                        model.transform.localScale = new Vector3(-1, 1, 1);
                        break;
                    case POSITION.UP_LEFT:
                        model.sprite = up[imageIndex];
                        model.transform.localScale = new Vector3(-1, 1, 1);
                        break;
                    case POSITION.UP_RIGHT:
                        model.sprite = up[imageIndex];
                        model.transform.localScale = new Vector3(1, 1, 1);
                        break;
                }

            }
        }
    }
    void Start ()
    {
        Init(true);
	}

    public void Init(bool isRandom = false)
    {
        // Integer Random.Range excludes the upper bound, so this picks path1 through path10.
        pathData = Alrelix.WaypointManager.instance.GetPathData("path" + Random.Range(1, 11));
        // choose start point
        if(!isRandom)
        {
            currentIndex = 0;
        }

        if (isRandom)
        {
            currentIndex = Random.Range(0, pathData.linePoints.Count);
        }

        // Gives 0, 1 or 2, so both sprite arrays need at least three entries.
        imageIndex = Random.Range(0, 3);
        // Resetting to NONE makes the next facing assignment count as a change, so the new image
        // index is applied even if the facing matches the old one.
        Position = POSITION.NONE;
        transform.position = pathData.linePoints[currentIndex];
    }

    void Update()
    {
        if (currentIndex < pathData.linePoints.Count)
        {
            // moving
            Vector3 toPoint = pathData.linePoints[currentIndex] - transform.position;
            // Depth is ignored so the z offset set below does not affect distance or direction.
            toPoint.z = 0;
            if (toPoint.magnitude < 0.05f)
            {
                // Within 0.05 units the object does not move this frame; it only targets the next
                // point.
                currentIndex++;
            }
            else
            {
                Vector3 newPos = transform.position + Time.deltaTime * speed * toPoint.normalized;
                // Depth follows height: at y 2 the object gets z -1, at y 4 z 1, so lower objects
                // get smaller z.
                newPos.z = newPos.y - 3;
                transform.position = newPos;
            }
            // check image show
            if (toPoint.x > 0 && toPoint.y > 0) // up right
            {
                Position = POSITION.UP_RIGHT;
            }
            else if (toPoint.x > 0 && toPoint.y < 0) // down right
            {
                Position = POSITION.DOWN_RIGHT;
            }
            else if (toPoint.x < 0 && toPoint.y > 0) // up left
            {
                Position = POSITION.UP_LEFT;
            }
            else if (toPoint.x < 0 && toPoint.y < 0) // down left
            {
                Position = POSITION.DOWN_LEFT;
            }

        }
        else
        {
            Init(false);
        }
    }
}
