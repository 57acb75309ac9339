/*
 * Attaches no behaviour: Start and Update are both empty.
 */
using TMPro;
using UnityEngine;

public class DetailMission : MonoBehaviour
{

	// Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
}
