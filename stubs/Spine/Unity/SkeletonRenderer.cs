// Stand-in for the Spine engine plug-in's SkeletonRenderer and SkeletonAnimation (plain: nothing is drawn;
// the skeleton is built from the SkeletonDataAsset, and SkeletonAnimation advances its AnimationState each
// frame by Time.deltaTime * timeScale).
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The skin set when the skeleton is built; empty or "default" for none.</summary>
        public string initialSkinName;

        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>Puts the skeleton back in its setup pose.</summary>
        public virtual void ClearState()
        {
            if (skeleton != null)
            {
                skeleton.SetToSetupPose();
            }
        }

        /// <summary>Builds the skeleton from the asset, unless it is built already and overwrite is false; without an asset it stays invalid.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                return;
            }
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                skeleton.SetSkin(initialSkinName);
            }
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;
        /// <summary>The animation that track 0 plays when the skeleton is built.</summary>
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>The animation of track 0; setting it plays it there (with loop), an empty name clears the track.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid)
                {
                    return _animationName;
                }
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (AnimationName == value)
                {
                    return;
                }
                _animationName = value;
                if (!valid)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        /// <summary>Also empties every track.</summary>
        public override void ClearState()
        {
            base.ClearState();
            if (state != null)
            {
                state.ClearTracks();
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            state = null;
            if (!valid)
            {
                return;
            }
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        public void Update()
        {
            Update(Time.deltaTime);
        }

        /// <summary>Advances the animation state by deltaTime * timeScale.</summary>
        public void Update(float deltaTime)
        {
            if (!valid)
            {
                return;
            }
            state.Update(deltaTime * timeScale);
        }
    }
}
