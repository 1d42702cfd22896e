/*
 * Finds the scene's BottomIconCtrl and shows the given sprite with its audio clip; if the
 * controller, clip or sprite is missing, it finishes without showing anything.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class ShowBottomIcon : FsmStateAction {
        public Sprite iconSprite;
        public AudioClip clip;

        BottomIconCtrl _bottomIcon;

        public override void OnEnter() {
            _bottomIcon = Object.FindObjectOfType<BottomIconCtrl>();

            if (_bottomIcon == null) {
                Finish();
                return;
            }
            if (clip == null) {
                Finish();
                return;
            }
            if (iconSprite == null) {
                Finish();
                return;
            }

            _bottomIcon.SetSprite(iconSprite);
            _bottomIcon.SetAudioClip(clip);
            _bottomIcon.Show();
        }

    }
}
