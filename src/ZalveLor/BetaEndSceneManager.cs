/*
 * Once enabled, waits three seconds, saves the fresh-restart identifier as true, and then quits
 * the application.
 */
using System.Collections;
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    public class BetaEndSceneManager : BaseBehaviour
    {
        private void OnEnable()
        {
            StartCoroutine(ExitGame());
        }

        public IEnumerator ExitGame()
        {
            yield return new WaitForSeconds(3);
            // The flag is saved before Application.Quit so it is stored before the process exits.
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Fresh_Restart, true);
            Application.Quit();
        }
    }
}
