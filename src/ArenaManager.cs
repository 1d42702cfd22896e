/*
 * Runs one two-player arena round. When SceneManager raises SceneLoaded, the countdown coroutine
 * starts. It can first play an intro in which the players are hidden and then revealed, hands
 * every player to the camera, and counts down once per second. At zero it switches to overtime: it
 * disables wave managers and spawners, zeroes their child enemies' life and tells items to
 * disappear. The first player death that happens outside a scene transition starts goToScore. That
 * coroutine stops the countdown, records each player's remaining life in their score and moves to
 * the level scene with the scoreboard. OnDestroy removes the handlers that Start adds.
 */
using ZalveLor;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArenaManager : MonoBehaviour {

	public Text sheepCountdownText;

	/// <summary>
	/// Set on the first qualifying death and never cleared here, so one instance starts at most one
	/// score transition.
	/// </summary>
	private bool goingToScore;
	/// <summary>
	/// Number of countdown seconds, which Start also shows straight away.
	/// </summary>
	public int startCounter = 99;
	/// <summary>
	/// Handle set by onSceneLoaded; both the scene-unload handler and goToScore stop it.
	/// </summary>
	private Coroutine sheepCountdownHandler;
    public bool intro;

    /// <summary>
    /// goToScore needs exactly one player with input source Player1 and exactly one with Player2,
    /// because Single throws on zero matches or on several.
    /// </summary>
    public List<PlayerController> players;
	// Use this for initialization
	void Start () {

        // The countdown is not started here; it waits for SceneLoaded.
        SceneManager.SceneLoaded += onSceneLoaded;
        SceneManager.SceneUnload += onSceneUnload;
        SceneManager.SceneUnloaded += onSceneUnloaded;

        if (intro)
        {
            var cameraCtrl = Camera.main.GetComponent<CameraController>();
            foreach (var player in players)
            {
                player.gameObject.SetActive(false);

                // Hidden players are dropped from the camera until sheepCountdown calls
                // FollowPlayer after the reveal.
                cameraCtrl.UnfollowPlayer(player);
            }
        }

        sheepCountdownText.text = startCounter.ToString();

        foreach (var player in players)
        {
            player.Death += onPlayerDeath;
        }
        
    }

    void OnDestroy()
    {
        SceneManager.SceneLoaded -= onSceneLoaded;
        SceneManager.SceneUnload -= onSceneUnload;
        SceneManager.SceneUnloaded -= onSceneUnloaded;

        foreach (var player in players)
        {
            player.Death -= onPlayerDeath;
        }
    }

    IEnumerator sheepCountdown()
    {
        // A local copy, so startCounter keeps its configured value.
        int counter = startCounter;

        var cameraCtrl = Camera.main.GetComponent<CameraController>();

        if (intro)
        {
            yield return new WaitForSeconds(2);

            foreach (var player in players)
            {
                player.gameObject.SetActive(true);
                player.actionsFsm.SendEvent("G_VERTICAL_HAMMER");
            }

            // After the reveal there are 2.1 seconds in all before the camera starts following the
            // players.
            yield return new WaitForSeconds(0.1f);

            yield return new WaitForSeconds(2);
        }

        foreach (var player in players)
        {
            cameraCtrl.FollowPlayer(player);
        }

		// Post-decrement: with startCounter 3 this shows 2, 1 and 0 for one second each, which is
		// three seconds, before overtime.
		while (counter-- > 0) {
			sheepCountdownText.text = counter.ToString();
			yield return new WaitForSeconds (1f);
		}


		sheepCountdownText.fontSize = 20;
		sheepCountdownText.text = "OVERTIME!!";

        // Kill enemies and disable spawning
        var waveManagers = FindObjectsOfType<SpawnWavesManager>();
        foreach (var waveManager in waveManagers)
        {
            waveManager.enabled = false;
        }

        var spawners = FindObjectsOfType<EnemySpawner>();
        foreach (var spawner in spawners)
        {
            spawner.enabled = false;

            // Walks only the spawner's direct children, and expects each one to carry a
            // PlayerController.
            foreach (Transform enemy in spawner.transform)
            {
                var enemyCtrl = enemy.GetComponent<PlayerController>();

                // DEATH goes only to living children that are not on the projectile layer, while
                // life is zeroed on every child.
                if (enemyCtrl.life > 0 && enemyCtrl.gameObject.layer != Layers.Projectile)
                    enemyCtrl.reactionsFsm.SendEvent(FsmEvents.DEATH);

                enemyCtrl.life = 0;
            }
        }

        // Needs a scene object named "Items"; each of its children must have a PlayMakerFSM.
        var items = GameObject.Find("Items");
        foreach (Transform item in items.transform)
        {
            item.GetComponent<PlayMakerFSM>().SendEvent(FsmEvents.DISAPPEAR);
        }
  
    }

    public void restartGame()
    {
        SceneManager.transitionTo(Scenes.TrainStation_Level, Scenes.UI_CharacterSelection);
    }

    public IEnumerator goToScore()
    {
        // Stops the timer so overtime cannot fire during the four-second wait before scoring.
        StopCoroutine(sheepCountdownHandler);
        yield return new WaitForSeconds(4);

        var rhino = players.Single(player => player.GetComponent<InputController>().inputSource == InputManager.InputSource.Player1);
        var metalRhino = players.Single(player => player.GetComponent<InputController>().inputSource == InputManager.InputSource.Player2);
        
        
        // Life is truncated toward zero, so 37.8 becomes 37.
        rhino.score.lifeRemaining = (int) rhino.life;
        metalRhino.score.lifeRemaining = (int) metalRhino.life;
        

        ScoreSceneArgs scoreArgs = new ScoreSceneArgs
        {
            rhinoScore = rhino.score,
            metalRhinoScore = metalRhino.score
        };

        // The same scores are also stored statically on ScoreManager, besides being passed in the
        // transition arguments.
        ScoreManager.rhinoScore = rhino.score;
        ScoreManager.metalRhinoScore = metalRhino.score;


        // The value written by CharacterSelectionManager.start; "City" gives "City_Level", and
        // when nothing is stored the result is "TrainStation_Level".
        string scene_name = PlayerPrefs.GetString("scene_name", "TrainStation");
        string level = scene_name + "_Level";
        SceneManager.setTarget(level);
        SceneManager.alsoLoad(Scenes.UI_Scoreboard);
        SceneManager.doTransition(scoreArgs);
    }

    void onSceneLoaded(SceneEventArgs args)
	{
        print("Arena start!");
        sheepCountdownHandler = StartCoroutine(sheepCountdown());
	}

    private void onSceneUnload(SceneEventArgs args)
    {
        StopCoroutine(sheepCountdownHandler);
    }

    private void onSceneUnloaded(SceneEventArgs args)
    {
    }

    private void onPlayerDeath(PlayerController obj)
    {
        // Ignores deaths while a scene transition is running and every death after the first.
        if (!SceneManager.transitioning && !goingToScore)
        {
            goingToScore = true;
            StartCoroutine(goToScore());
        }
    }
}
