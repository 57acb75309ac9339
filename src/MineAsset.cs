/*
 * Holds shared mine skeleton data and sprites, reachable through the static Instance set in Awake.
 */
using Spine.Unity;

using UnityEngine;

public class MineAsset : MonoBehaviour
{
    public static MineAsset Instance;
    public SkeletonDataAsset[] dataAssets;
    public Sprite mineImage;
    public Sprite[] mineMaterial;
    public Sprite imgMine;
    public Sprite imgTree;
    private void Awake()
    {
        Instance = this;
    }
}
