/*
 * Boots through GameTest.Boot and checks the first level's state, then checks that components an
 * additive scene load adds to the kept Managers object wake up and act.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Xunit;
using ZalveLor;

public class BootTests : GameTest
{
    [Fact]
    public void BootAppliesSettingsLoadsTheFirstLevelAndPlacesThePlayer()
    {
        Boot();

        Assert.Equal("TrainCrash_Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, QualitySettings.vSyncCount);
        var player = PlayersManager.Instance.MainPlayer;
        Assert.Equal("Rhino", player.name);
        // The third argument rounds both values to 3 decimal places before comparing, so a
        // position of 5.0004 passes and 5.001 fails.
        Assert.Equal(5f, player.transform.position.x, 3);
        Assert.True(player.facingRight);
        Assert.NotNull(WorldManager.Instance);
    }

    // Components a scene load adds to the managers kept from Boot (by Persistent) are woken: Awake, OnEnable, Start.
    [Fact]
    public void ManagersAddedToTheObjectKeptFromBootWakeUp()
    {
        Boot();
        var kept = GameObject.Find("Managers");
        Assert.NotNull(kept);
        var rhino = PlayersManager.Instance.MainPlayer;
        // Rhino is moved to x = 0 and the loading priority set to Normal here, so the later checks
        // for x = 5 and Low pass only if the load or the two frames after it change them back.
        rhino.SetPosition(new Vector3(0f, 0f, 0f));
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
        SceneManager.AddScene("Extra", () =>
        {
            GameObject.Find("Managers").AddComponent<WorldManager>();
            GameObject.Find("Managers").AddComponent<PlayersManager>();
        });
        SceneManager.LoadScene("Extra", LoadSceneMode.Additive);
        Engine.RunFrames(2);

        // GetComponent gives the first PlayersManager on the kept object, and Instance must be
        // that one after the load.
        Assert.Same(kept.GetComponent<PlayersManager>(), PlayersManager.Instance);
        Assert.Equal(5f, rhino.transform.position.x, 3);
        Assert.Equal(ThreadPriority.Low, Application.backgroundLoadingPriority);
    }
}
