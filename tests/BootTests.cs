using UnityEngine;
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
        Assert.Equal(5f, player.transform.position.x, 3);
        Assert.True(player.facingRight);
        Assert.NotNull(WorldManager.Instance);
    }
}
