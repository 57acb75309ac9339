/*
 * Holds an Inspector-set array of 2D path points and has no behaviour.
 */
using UnityEngine;

public class PathManager : MonoBehaviour
{
    public Vector2[] paths;
	// Use this for initialization
	void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
