/*
 * On each enable, reads the saved all-specials-unlocked flag, which defaults to false. The heart
 * parts are shown and the attached PlayableDirector is enabled only when that flag is set.
 */
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor
{
    public class PauseMenuHeartCtrl : BaseBehaviour
    {
        public GameObject heartPartsGroup;

        private PlayableDirector _timeline;

        private void OnEnable()
        {
            _timeline = GetComponent<PlayableDirector>();

            var areAllSpecialsCollected = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_All_Specials_Unlocked, false);
            heartPartsGroup.SetActive(areAllSpecialsCollected);
            _timeline.enabled = areAllSpecialsCollected;
        }
    }
}
