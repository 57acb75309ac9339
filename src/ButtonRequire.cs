/*
 * Keeps this object on the follower's top point every frame.
 */
using UnityEngine;

public class ButtonRequire : MonoBehaviour {
    Miner follower;   
	public void Init(RoomController pClr,Miner pFollower)
    {
        // Init must run before the first Update, which reads follower with no null check.
        follower = pFollower;
    }

    void Update()
    {        
        transform.position = follower.top.position;
    }

    public void OnClick()
    {
    }
}
