/*
 * Restores the sewer level's two end platforms from saved progress each time the component is
 * enabled. A platform whose destroyed flag is saved as true is hidden; otherwise it is shown
 * again, so the scene always matches the save.
 */
using UnityEngine;

using ZalveLor.SaveGame;

namespace ZalveLor.SaveGame
{
    /// <summary>
    /// Manages the Sewers save game data
    /// </summary>
    public class SewersDataManager : BaseBehaviour
    {
        [Header("Level End")]
        public bool levelEndTorpedoPlatDestroyed;
        public GameObject levelEndTorpedoPlatRef;
        public bool levelEndUppercutPlatDestroyed;
        public GameObject levelEndUppercutPlatRef;

        void OnEnable()
        {
            // A missing save entry reads as false, which leaves the platform active.
            levelEndTorpedoPlatDestroyed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SW_Platform_Torpedo_End_Destroyed, false);

            if (levelEndTorpedoPlatDestroyed)
            {
                levelEndTorpedoPlatRef.SetActive(false);
            }
            else
            {
                levelEndTorpedoPlatRef.SetActive(true);
            }

            // This is the same load-and-toggle step, keyed to the uppercut platform's identifier.
            levelEndUppercutPlatDestroyed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SW_Platform_Uppercut_End_Destroyed, false);

            if (levelEndUppercutPlatDestroyed)
            {
                levelEndUppercutPlatRef.SetActive(false);
            }
            else
            {
                levelEndUppercutPlatRef.SetActive(true);
            }
        }
    }
}
