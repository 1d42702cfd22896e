/*
 * Loads saved rhino progress and applies it to the main player. The transformed flag loads on
 * enable. Unlocks, life, coins and shotgun shells load in Start, through the PlayersManager found
 * on enable. On quit, the active scene name is saved when it contains "game".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor.SaveGame {
    public class GlobalDataManager : BaseBehaviour {
        [Header("Rhino Version")]
        public bool rhinoTransformed;
        public PlayerVersion rhinoNormal, rhinoAngry;

        [Header("Rhino Unlocks")]
        public bool rhinoUppercutUnlocked, rhinoTorpedoUnlocked, rhinoAllSpecialMovesUnlocked, rhinoShotgunUnlocked;

        [Header("Rhino Values")]
        public int rhinoCoins;
        public float rhinoLife;
        public int rhinoShotgunShells;
        private PlayersManager _pm;
        private CheckpointsManager _cm;

        void OnEnable() {
            // Found on enable so that Start can use it, and Start reads _pm.MainPlayer without a
            // null check.
            _pm = FindObjectOfType<PlayersManager>();
            rhinoTransformed = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Transformed, false);
        }

        private void OnCoinCollected(object sender, CoinCollectedEventArgs e) {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, e.currentCoins);
        }

        void Start() {
            _cm = FindObjectOfType<CheckpointsManager>();
            
            rhinoUppercutUnlocked = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Uppercut_Unlocked, false);
            rhinoTorpedoUnlocked = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Torpedo_Unlocked, false);
            rhinoAllSpecialMovesUnlocked =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_All_Specials_Unlocked, false);
            rhinoShotgunUnlocked = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Shotgun_Unlocked, false);
            // The main player's maxLife is passed as the default value for the saved HP.
            rhinoLife = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Hp, _pm.MainPlayer.maxLife);
            rhinoCoins = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_Coins, 0);
            rhinoShotgunShells = SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Rhino_ShotgunShells, 0);

            _pm.MainPlayer.shotgunUnlocked = rhinoShotgunUnlocked;
            // Unlocks are applied only when their flag is true. False flags leave the player's
            // current unlock state as it is.
            if (rhinoUppercutUnlocked)
                _pm.MainPlayer.SpecialMovesCtrl.UnlockSpecialMove(SpecialMovesManager.SpecialMoveType.Uppercut, true);

            if (rhinoTorpedoUnlocked)
                _pm.MainPlayer.SpecialMovesCtrl.UnlockSpecialMove(SpecialMovesManager.SpecialMoveType.Torpedo, true);

            // Shells are restored only when the shotgun is unlocked, while life and coins are
            // overwritten in every case.
            if (rhinoShotgunUnlocked) {
                _pm.MainPlayer.UnlockShotgun(true);
                _pm.MainPlayer.Bullets = rhinoShotgunShells;
            }
            _pm.MainPlayer.life = rhinoLife;
            _pm.MainPlayer.Coins = rhinoCoins;
        }

        void OnApplicationQuit() {
            string currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            // The match ignores case through ToLower: "Sewers_Game" is saved, but a scene whose
            // name lacks "game" is not.
            if(currentScene.ToLower().Contains("game"))
                SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Last_Scene_Name, currentScene);
        }
    }
}
