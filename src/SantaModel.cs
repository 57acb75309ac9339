/*
 * Holds one Inspector reference, ready, and has no behaviour.
 */
using UnityEngine;

public class SantaModel : MonoBehaviour {
    public GameObject ready;
}
