/*
 * Rebuilds the shop list each time it opens: it destroys the earlier pack entries, scrolls to a
 * requested section, and adds a random set of packs the player does not yet own. Other code sets
 * the static shopIndex to choose that section, and Active resets it to 0 after one use.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupShop : MonoBehaviour
{
    public Transform listItem;
    public Transform coinPoint, gemPoint;

    public ShopItem[] itemPrefabs;
    private Vector3 lastPos = Vector3.zero;
    public List<GameObject> currentItem;
    public static int shopIndex = 0;

    private int slot = 1;

    public void Active(int index = 0)
    {
        slot = 1;
        gameObject.SetActive(true);

        if (currentItem == null)
        {
            currentItem = new List<GameObject>();
        }
        else
        {
            while (currentItem.Count > 0)
            {
                Destroy(currentItem[0]);
                currentItem.RemoveAt(0);
            }
        }

        // The first recorded position serves as the top of the list on later openings.
        if (lastPos == Vector3.zero)
        {
            lastPos = listItem.localPosition;
        }

        if (shopIndex == 0)
        {
            listItem.localPosition = lastPos;
        }
        else
        if (shopIndex == 1)
        {
            // Moving the list by the negative of the marker's height brings the coin or gem
            // section into view.
            listItem.localPosition = new Vector3(listItem.localPosition.x, -coinPoint.localPosition.y, 0f);
        }
        else
        if (shopIndex == 2)
        {
            listItem.localPosition = new Vector3(listItem.localPosition.x, -gemPoint.localPosition.y, 0f);
        }

        shopIndex = 0;

        // There is one pack slot by default, plus one more for each of these owned packs.
        if (GameManager.instance.isDogPack)
        {
            slot++;
        }

        if (GameManager.instance.isStartPack)
        {
            slot++;
        }

        List<ShopItem.ItemType> types = new List<ShopItem.ItemType>();

        if (!GameManager.instance.isAdvancePack)
        {
            types.Add(ShopItem.ItemType.ADVANCE_PACK);
        }

        if (!GameManager.instance.isGirlPack1)
        {
            types.Add(ShopItem.ItemType.GIRL_PACK1);
        }

        if (!GameManager.instance.isGirlPack2)
        {
            types.Add(ShopItem.ItemType.GIRL_PACK2);
        }

        if (!GameManager.instance.isGirlPack3)
        {
            types.Add(ShopItem.ItemType.GIRL_PACK3);
        }

        // Each slot draws a different type without repeats. For example, with 2 slots and only
        // GIRL_PACK2 and GIRL_PACK3 unowned, both appear in random order; slots beyond the
        // remaining types stay empty.
        for (int i = 0; i < slot; i++)
        {
            if (types.Count > 0)
            {
                int typeIndex = UnityEngine.Random.Range(0, types.Count);

                ShopItem.ItemType type = types[typeIndex];
                types.RemoveAt(typeIndex);

                for (int j = 0; j < itemPrefabs.Length; j++)
                {
                    if (itemPrefabs[j].itemType == type)
                    {
                        var item = Instantiate(itemPrefabs[j], listItem);
                        item.transform.SetSiblingIndex(3);
                        currentItem.Add(item.gameObject);
                        break;
                    }
                }
            }
        }
    }

    private void Deactive()
    {
        gameObject.SetActive(false);
    }
}
