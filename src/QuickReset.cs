/*
 * Releasing R reloads the active scene by build index, which replaces every loaded scene, then
 * adds the TournamentUI scene on top.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuickReset : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            SceneManager.LoadScene("TournamentUI", LoadSceneMode.Additive);
        }
    }
}
