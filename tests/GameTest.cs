using System;
using System.IO;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world: no objects, time at 0, no input, and an empty save folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
        Engine.Reset();
        InputScript.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
        InputScript.Clear();
        if (Directory.Exists(saveFolder))
            Directory.Delete(saveFolder, true);
    }

    /// <summary>Loads build scene 0 as the start does and runs frames until the first level is up.</summary>
    protected static void Boot()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.RunFrames(3);
    }

    /// <summary>A pause-menu page under the menu object, with no UI elements yet.</summary>
    protected static ZalveLor.NewZalveLor.Scripts.Controllers.PauseMenuPageCtrl Page(GameObject menu, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(menu.transform);
        var page = go.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.PauseMenuPageCtrl>();
        page.UIElements = new System.Collections.Generic.List<UnityEngine.UI.Selectable>();
        return page;
    }
}
