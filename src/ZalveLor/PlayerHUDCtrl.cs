/*
 * Shows or hides HUD pieces for the shotgun magazine, the adrenaline bar and the border key from
 * saved boolean identifiers. OnEnable reads the three flags and applies them, then subscribes to
 * SaveGameManager.BooleanIdSaved so that later saves of the shotgun or specials flag switch those
 * pieces on while the HUD is enabled. ShotgunPickupCtrl calls SaveShotgunUnlockedId to store the
 * shotgun flag.
 */
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class PlayerHUDCtrl : BaseBehaviour
	{
		[Header("Shotgun")]
		public GameObject magazineIndicator;

		[Header("Adrenaline")]
		public GameObject[] adrenalineObjects;

		[Header("Border Key")]
		public GameObject borderKey;

		private bool _shotgunUnlocked;
		private bool _specialMovesUnlocked;
		private bool _wasUnlockedOnEnable;
		private bool _keyBorderObtained;

		private void OnEnable()
		{
			_shotgunUnlocked = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Shotgun_Unlocked, false);
			if (_shotgunUnlocked)
			{
				magazineIndicator.SetActive(true);
				_wasUnlockedOnEnable = true;
			}
			else
			{
				magazineIndicator.SetActive(false);
			}

			_specialMovesUnlocked = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_All_Specials_Unlocked, false);
			ShowAdrenalineBar(_specialMovesUnlocked);

#region Key

			_keyBorderObtained = SaveGameManager.LoadIdentifier(SaveGameIdentifier.BR_Arena_Done, false);
			ShowBorderKey(_keyBorderObtained);

#endregion
			SaveGameManager.BooleanIdSaved += OnBooleanIdSaved;
		}

		private void OnDisable()
		{
			SaveGameManager.BooleanIdSaved -= OnBooleanIdSaved;
		}

		private void OnBooleanIdSaved(BoolIdSavedEventArgs obj)
		{
			if (obj.id == SaveGameIdentifier.G_Rhino_Shotgun_Unlocked)
			{
				// With no indicator assigned, it falls back to the first MagazineUICtrl among the
				// children, inactive ones included.
				if (magazineIndicator == null)
				{
					var indicator = GetComponentInChildren<MagazineUICtrl>(true);
					if (indicator != null)
					{
						magazineIndicator = indicator.gameObject;
					}
				}
				
				magazineIndicator.SetActive(true);
			}

			// Border key saves are not handled here; only OnEnable reads that flag.
			if (obj.id == SaveGameIdentifier.G_All_Specials_Unlocked)
			{
				ShowAdrenalineBar(true);
			}
		}

		public void ShowAdrenalineBar(bool show)
		{
			foreach (GameObject adrenalineObject in adrenalineObjects)
			{
				var animatedImg = adrenalineObject.GetComponent<AnimatedImageCtrl>();
				if (animatedImg != null)
				{
					// The object named Image_LockAnimation is never played: it is stopped whether
					// the bar is shown or hidden.
					if (show && animatedImg.name != "Image_LockAnimation")
					{
						animatedImg.Play();
					}
					else
					{
						animatedImg.Stop();
					}
				}

				// One object may carry an animated image, an Image and a text; each one found is
				// toggled.
				var image = adrenalineObject.GetComponent<Image>();
				if (image != null)
				{
					image.enabled = show;
				}

				var text = adrenalineObject.GetComponent<TMPro.TextMeshProUGUI>();
				if (text != null)
				{
					text.enabled = show;
				}
			}
		}

		public void ShowBorderKey(bool show)
		{
			borderKey.SetActive(show);
		}

		public void SaveShotgunUnlockedId()
		{
			SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Shotgun_Unlocked, true);
		}
	}
}
