// Stand-in for the Spine runtime (Esoteric Software: namespaces Spine and Spine.Unity). SetAnimation
// returns the track's entry; nothing is drawn or animated.
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public Animation Animation { get; internal set; }
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry { TrackIndex = trackIndex, Loop = loop, Animation = new Animation(animationName) };
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public float timeScale = 1;
        [System.NonSerialized] global::Spine.AnimationState state;

        /// <summary>One per component, created on first use (clones get their own).</summary>
        public global::Spine.AnimationState AnimationState => state ??= new global::Spine.AnimationState();
    }
}
