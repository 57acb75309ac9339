/*
 * Dresses a guardian's Spine model (on pool prefabs "ModelNormal" and "ModelCommon") in that
 * guardian's looks: hair, eyes and nose as on its avatar, and for rare and epic guardians also
 * body and hip.
 */
using Spine.Unity;
using UnityEngine;

public class SpineAttackmentChange : MonoBehaviour
{
    public void InitCommon(ManagerData aData)
    {
        Spine.Skeleton skeleton = GetComponent<SkeletonMecanim>().Skeleton;
        skeleton.SetAttachment("hair", "hair" + (aData.GetHair() + 1));
        skeleton.SetAttachment("eye", "eye" + (aData.eyes + 1));
        skeleton.SetAttachment("nose", "nose" + (Mathf.Min(aData.nose, 2) + 1));
    }

    public void Init(ManagerData aData)
    {
        InitCommon(aData);
        Spine.Skeleton skeleton = GetComponent<SkeletonMecanim>().Skeleton;
        skeleton.SetAttachment("body", "body" + aData.body);
        skeleton.SetAttachment("hip", "hip" + aData.hip);
    }
}
