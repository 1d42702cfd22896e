/*
 * Plays an intro camera animation behind a title panel, then hands the camera to
 * FollowPlayerAction. Start hides the game panel and disables following; a Pause release from
 * either player starts the animator, and when layer 0 reaches Finish, EndAnimation places the
 * camera, restores following and the game panel, and turns this component off.
 */
using System.Collections;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.UI;

public class CameraIntroAnimation : MonoBehaviour {
    public GameObject player;
    private GameObject gamePanel;
    private GameObject introPanel;
    private GameObject pressKey;

    private Animator animator;

    private Coroutine blinkRoutine;

    public Vector3 InitialPosition;

    // Use this for initialization
    void Start () {
        GetComponent<FollowPlayerAction>().enabled = false;
        animator = gameObject.GetComponent<Animator>();
        // GameObject.Find returns only active objects, so these must be active when Start runs.
        gamePanel = GameObject.Find("GamePanel");
        gamePanel.SetActive(false);
        introPanel = GameObject.Find("IntroPanel");
        introPanel.SetActive(true);
        pressKey = GameObject.Find("PressKey");

        blinkRoutine = StartCoroutine(BlinkKey());
    }
	
	// Update is called once per frame
	void Update () {
        bool player1AnyUp = InputManager.GetInputUp(InputManager.InputSource.Player1, InputManager.InputAction.Pause);
        bool player2AnyUp = InputManager.GetInputUp(InputManager.InputSource.Player2, InputManager.InputAction.Pause);

        // Either player's Pause release starts the game.
        if (player1AnyUp || player2AnyUp)
        {
        animator.SetTrigger("StartGame");
        introPanel.SetActive(false);
        if (blinkRoutine != null)
        {
            StopCoroutine(blinkRoutine);
            blinkRoutine = null;
        }
        }
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Finish"))
            {
                EndAnimation();
            }
        }
    }

    void EndAnimation()
    {
        InitialPosition.x = player.transform.position.x;
        // Keeps the preset y and z but aligns x with the player.
        gameObject.transform.position = InitialPosition;
        GetComponent<FollowPlayerAction>().enabled = true;

        animator.enabled = false;
        animator = null;
        gamePanel.SetActive(true);
        // Disabling stops Update, so it never touches the nulled animator.
        enabled = false;
    }

    IEnumerator BlinkKey()
    {
        while (true)
        {
            // Toggles the prompt every 0.5 s of scaled time until Update stops the coroutine.
            yield return new WaitForSeconds(0.5f);
            pressKey.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            pressKey.SetActive(true);
        }
    }
}
