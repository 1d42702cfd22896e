/*
 * Applies an EnemyVersion's skin and material override to the character's Spine animation. Start
 * applies the version set in the inspector. SetVersion stores a new version and applies it, while
 * RefreshCurrentVersion re-applies the stored one without replacing it. A null version changes
 * nothing, an empty skin name keeps the current skin, and a null material keeps the current
 * override.
 */
using Spine.Unity;
using UnityEngine;

namespace ZalveLor.CharacterSpecific
{
    public class EnemyCtrl : PlayerBehaviour
    {
        public EnemyVersion version;
        public BaseSpawnerCtrl LastSpawnedBy;

        private void Start()
        {
            SetVersion(version);
        }

        public void SetVersion(EnemyVersion v)
        {
            version = v;

            if (version == null)
            {
                return;
            }
            if (v.enemySkin != string.Empty)
            {
                PlayerCtrl.SkeletonAnimation.skeleton.SetSkin(v.enemySkin);
                // Slots are reset to the setup pose after the skin change so their attachments
                // follow the new skin.
                PlayerCtrl.SkeletonAnimation.skeleton.SetSlotsToSetupPose();
            }
            if (v.enemyMaterial != null)
            {
                PlayerCtrl.AnimationCtrl.materialOverride = v.enemyMaterial;
            }
        }
        public void RefreshCurrentVersion()
        {
            var v = version;

            if (v == null)
            {
                return;
            }
            if (v.enemySkin != string.Empty)
            {
                PlayerCtrl.SkeletonAnimation.skeleton.SetSkin(v.enemySkin);
                PlayerCtrl.SkeletonAnimation.skeleton.SetSlotsToSetupPose();
            }
            if (v.enemyMaterial != null)
            {
                PlayerCtrl.AnimationCtrl.materialOverride = v.enemyMaterial;
            }
        }
    }
}
