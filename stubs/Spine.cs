/*
 * Stand-in for the Spine runtime and Spine-Unity (skeleton animation): a SkeletonGraphic remembers
 * the animation last set per track; a non-looping animation completes on the next frame, firing
 * AnimationState.Complete. Nothing is drawn.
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
        internal int frame, track;
        internal bool done, loop;
        public Animation Animation { get; internal set; }
    }

    public class Skeleton
    {
        public void SetAttachment(string slotName, string attachmentName) { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { track = trackIndex, Animation = new Animation(animationName), loop = loop, frame = Time.frameCount };
            tracks[trackIndex] = e;
            return e;
        }

        // Called each frame by the skeleton: a non-looping entry set in an earlier frame ends now.
        internal void Update()
        {
            foreach (TrackEntry e in new List<TrackEntry>(tracks.Values))
            {
                if (e.loop || e.done || e.frame >= Time.frameCount || tracks[e.track] != e) continue;
                e.done = true; // the entry stays current, holding its last pose
                Complete?.Invoke(e);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object { }

    public class SkeletonMecanim : MonoBehaviour
    {
        public Skeleton Skeleton { get; } = new Skeleton();
    }

    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        AnimationState state;

        public AnimationState AnimationState => state ?? (state = new AnimationState());

        // A new data asset starts over with a fresh state (Complete handlers are dropped).
        public void SetSkeletonDataAsset(SkeletonDataAsset asset) { state = null; }

        public void Initialize(bool overwrite) { if (overwrite) state = null; }

        void Update() => state?.Update();
    }
}
