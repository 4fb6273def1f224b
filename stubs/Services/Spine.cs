// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components whose AnimationState remembers and prints the animation set on each track.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AnimationState
    {
        public string owner;
        // Animation name set on each track.
        public Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
            Debug.Log("[Spine] " + owner + " track " + trackIndex + ": " + animationName + (loop ? " (loop)" : ""));
        }

        public string GetCurrent(int trackIndex)
        {
            string name;
            tracks.TryGetValue(trackIndex, out name);
            return name;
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
