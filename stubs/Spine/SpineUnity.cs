// Stand-in for the Spine Unity components (Spine.Unity: SkeletonDataAsset, SkeletonRenderer, SkeletonAnimation, BoneFollower; Spine.Unity.Modules.SkeletonGhost): they keep the skeleton and animation state and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData skeletonData;

        /// <summary>The asset's data, made empty on first use; add placeholders with its AddAnimation/AddEvent/AddBone.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData();
            }
            return skeletonData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";

        [NonSerialized]
        private Skeleton skeletonInstance;
        [NonSerialized]
        private Dictionary<Material, Material> customMaterialOverride;

        /// <summary>Made on first use from skeletonDataAsset (an empty SkeletonData when none is set).</summary>
        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return skeletonInstance;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public bool valid
        {
            get { return skeletonInstance != null; }
        }

        public Dictionary<Material, Material> CustomMaterialOverride
        {
            get { return customMaterialOverride ?? (customMaterialOverride = new Dictionary<Material, Material>()); }
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
            skeletonInstance = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                skeletonInstance.SetSkin(initialSkinName);
            }
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1f;
        [SerializeField]
        private string _animationName;

        [NonSerialized]
        private Spine.AnimationState animationState;

        public Spine.AnimationState state
        {
            get
            {
                Initialize(false);
                return animationState;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get { return state; }
        }

        /// <summary>Name of track 0's animation; setting it plays that animation on track 0 (or clears the track when empty).</summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTracks();
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        /// <summary>Also starts the serialized starting animation on track 0.</summary>
        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            animationState = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName))
            {
                animationState.SetAnimation(0, _animationName, loop);
            }
        }

        protected virtual void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>Places its transform at the bone's position in the skeleton's transform each LateUpdate (the skeleton origin when the bone is unknown).</summary>
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;

        protected virtual void LateUpdate()
        {
            if (skeletonRenderer == null)
            {
                return;
            }
            Bone bone = skeletonRenderer.skeleton.FindBone(boneName);
            Vector3 local = bone == null ? Vector3.zero : bone.GetLocalPosition();
            transform.position = skeletonRenderer.transform.TransformPoint(local);
        }
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>Keeps the ghost trail settings; no ghosts are drawn.</summary>
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled;
        public Color color;
        public bool additive;
        public int maximumGhosts;
        public float fadeSpeed;
        public Shader ghostShader;
        public float textureFade;
        public bool sortWithDistanceOnly;
        public float zOffset;
    }
}
