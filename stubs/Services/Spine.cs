// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components whose AnimationState prints the animation set on each track.
using System;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AnimationState
    {
        internal string owner;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Debug.Log("[Spine] " + owner + " track " + trackIndex + ": " + animationName + (loop ? " (loop)" : ""));
        }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
    }

    /// <summary>SkeletonGraphic (the UI skeleton) shares these members.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        Spine.AnimationState state;
        Spine.Skeleton skeleton;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                    state.owner = gameObject != null ? gameObject.name : GetType().Name;
                }
                return state;
            }
        }

        public Spine.Skeleton Skeleton
        {
            get
            {
                if (skeleton == null)
                {
                    skeleton = new Spine.Skeleton();
                }
                return skeleton;
            }
        }
    }

    public class SkeletonGraphic : SkeletonAnimation
    {
    }
}
