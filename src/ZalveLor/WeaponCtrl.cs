/*
 * Player weapon that plays sounds and shot particles, reports its state through events and spends
 * bullets from the owning PlayerController. Shoot checks in order: if not allowed it raises
 * NotAllowed; with zero or fewer bullets it raises DryShooting and plays the empty sound;
 * otherwise it raises Shooting, plays effects, takes one bullet unless told not to and raises
 * BulletsCountChanged. Show and Hide toggle the GameObject with sounds, and Hide also turns the
 * effects off and raises Hiding.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class WeaponCtrl : PlayerBehaviour
    {
        #region Event-Raise Region
        public event EventHandler BulletsCountChanged;
        public event EventHandler Shooting;
        public event EventHandler DryShooting;
        public event EventHandler Hiding;
        public event EventHandler NotAllowed;
        #endregion

        [Header("Owner Shoot Animations")]
        public string shootIn;
        public string shootMid;
        public string shootOut;

        [Header("Weapon Shoot Animations")]
        public string weaponShootIn;
        public string weaponShootMid;
        public string weaponShootOut;

        [Header("Other Settings")]
        public string boneToFollow;
        public string boneFollowing;

        public ParticleSystem[] effectsOnShoot;
        public WeaponsManager.WeaponType weaponName;
        public bool allowed;

        [Header("Audio")]
        public AudioClip shootSound;
        public AudioClip emptyMagSound;
        public AudioClip reloadSound;
        public AudioClip showSound;
        public AudioClip hideSound;

        [Header("Magazine Settings")]
        public int bulletsAvailable;

        public AnimationController AnimationCtrl { get; private set; }

        private void Awake()
        {
            // Effects start inactive; Shoot switches them on and Hide switches them back off.
            foreach (ParticleSystem ps in effectsOnShoot)
            {
                ps.gameObject.SetActive(false);

            }
        }

        private void Start()
        {
            AnimationCtrl = GetComponentInChildren<AnimationController>();
        }

        public void Show()
        {
            AudioManager.Instance.Play(showSound, 1, 0, 0, 1, transform.position);
            gameObject.SetActive(true);
        }

        public void Shoot(bool decreaseBulletsCount = true)
        {
            if (!allowed)
            {
                if (NotAllowed != null)
                {
                    NotAllowed(this, EventArgs.Empty);
                }
                return;
            }

            // The count is read from PlayerCtrl, so weapons on the same player draw from one pool.
            if (PlayerCtrl.Bullets <= 0)
            {
                if (DryShooting != null)
                {
                    DryShooting(this, EventArgs.Empty);
                }

                AudioManager.Instance.Play(emptyMagSound, 1, 0, 0, 1, transform.position);
                return;
            }

            if (Shooting != null)
            {
                Shooting(this, EventArgs.Empty);
            }

            AudioManager.Instance.Play(shootSound, 1, 0, 0, 1, transform.position);

            foreach (ParticleSystem ps in effectsOnShoot)
            {
                // Effects are only activated here and stay active until Hide, so later shots find
                // them already on.
                ps.gameObject.SetActive(true);
            }

            // Passing false fires without spending ammo.
            if (decreaseBulletsCount)
            {
                PlayerCtrl.AddShotgunBullets(-1);
			}

            // Raised even when no bullet was taken.
            if (BulletsCountChanged != null)
            {
                BulletsCountChanged(this, EventArgs.Empty);
            }
        }

        public void Hide()
        {
            if (Hiding != null)
            {
                Hiding(this, EventArgs.Empty);
            }

            // Hiding is raised while still active; the hide sound plays after disabling, at the
            // weapon's last position.
            gameObject.SetActive(false);

            AudioManager.Instance.Play(hideSound, 1, 0, 0, 1, transform.position);

            foreach (ParticleSystem ps in effectsOnShoot)
            {
                ps.gameObject.SetActive(false);
            }
        }

        public void AddBullets(int bullets)
        {
			PlayerCtrl.AddShotgunBullets(bullets, false);

            if (BulletsCountChanged != null)
            {
                // Listeners get null event data here, unlike the EventArgs.Empty sent by Shoot.
                BulletsCountChanged(this, null);
            }
        }
    }
}
