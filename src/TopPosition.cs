/*
 * A component with an empty Start, so it adds no behavior.
 */
using UnityEngine;

public class TopPosition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
