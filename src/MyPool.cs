/*
 * Static shortcuts that look up a PoolManager pool by name and spawn or despawn items in it, so
 * callers need only the pool and item names.
 */
using UnityEngine;
using PathologicalGames;

public class MyPool
{
    //=============================
    // method spawn and despawn

    public static Transform SpawnObj(string poolName, string itemName)
    {
        return PoolManager.Pools[poolName].Spawn(itemName);
    }

    public static Transform SpawnObj(string poolName, string itemName, Transform parent)
    {
        return PoolManager.Pools[poolName].Spawn(itemName, parent);
    }

    public static Transform SpawnObj(string poolName, string itemName, Vector3 pos, Quaternion rot)
    {
        return PoolManager.Pools[poolName].Spawn(itemName, pos, rot);
    }

    public static void DespawnObj(string poolName, Transform item)
    {
        // An item the pool does not track as spawned is just deactivated instead of being passed
        // to Despawn.
        if(PoolManager.Pools[poolName].IsSpawned(item))
            PoolManager.Pools[poolName].Despawn(item);
        else
            item.gameObject.SetActive(false);
    }

    public static void RemovePool(string name)
    {
        PoolManager.Pools.Remove(name);
    }


}
