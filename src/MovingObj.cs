/*
 * Marks the cart on pool prefab "Xe" that a MinerMoving pushes; the miner moves its transform.
 */
using UnityEngine;

public class MovingObj : MonoBehaviour
{
}
