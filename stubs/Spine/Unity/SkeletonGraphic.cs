// Stand-in for the Spine engine plug-in's SkeletonGraphic, the UI skeleton (plain: nothing is drawn; the
// skeleton and its AnimationState are built from the SkeletonDataAsset and advanced each frame by
// Time.deltaTime * timeScale).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The skin set when the skeleton is built; empty or "default" for none.</summary>
        public string initialSkinName;
        /// <summary>The animation that track 0 plays when the skeleton is built.</summary>
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        /// <summary>While true, Update leaves the state as it is.</summary>
        public bool freeze;

        [NonSerialized] protected Skeleton skeleton;
        [NonSerialized] protected AnimationState state;

        public bool IsValid { get { return skeleton != null; } }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        /// <summary>Builds the skeleton and its state from the asset, unless built already and overwrite is false.</summary>
        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite)
            {
                return;
            }
            Clear();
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
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        public void Clear()
        {
            skeleton = null;
            state = null;
        }

        public virtual void Update()
        {
            if (freeze)
            {
                return;
            }
            Update(Time.deltaTime);
        }

        /// <summary>Advances the animation state by deltaTime * timeScale.</summary>
        public virtual void Update(float deltaTime)
        {
            if (!IsValid)
            {
                return;
            }
            state.Update(deltaTime * timeScale);
        }
    }
}
