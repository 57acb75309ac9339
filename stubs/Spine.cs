/*
 * Stand-in for the Spine runtime and Spine-Unity (skeleton animation): a SkeletonGraphic remembers
 * its data asset and the animation last set per track; a non-looping animation completes on the
 * next frame, firing AnimationState.Complete. A SkeletonMecanim's Skeleton remembers the
 * attachment set per slot. Nothing is drawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        internal int frame;
        internal bool done;
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class Skeleton
    {
        public readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
        public void SetAttachment(string slotName, string attachmentName) => attachments[slotName] = attachmentName;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop, frame = Time.frameCount };
            tracks[trackIndex] = e;
            return e;
        }

        // Called each frame by the skeleton: a non-looping entry set in an earlier frame ends now.
        internal void Update()
        {
            foreach (TrackEntry e in new List<TrackEntry>(tracks.Values))
            {
                if (e.Loop || e.done || e.frame >= Time.frameCount || tracks[e.TrackIndex] != e) continue;
                e.done = true; // the entry stays current, holding its last pose
                Complete?.Invoke(e);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    public class SkeletonMecanim : MonoBehaviour
    {
        Skeleton skeleton;
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        AnimationState state;

        public AnimationState AnimationState => state ?? (state = new AnimationState());

        // Sets the data asset and starts over with a fresh state (Complete handlers are dropped).
        public void SetSkeletonDataAsset(SkeletonDataAsset asset) { skeletonDataAsset = asset; state = null; }

        public void Initialize(bool overwrite) { if (overwrite) state = null; }

        void Update() => state?.Update();
    }
}
