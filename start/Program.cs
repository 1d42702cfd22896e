// The start: stands in for Unity starting the game. It registers the scenes, loads build scene 0, then runs frames at 60 fps with
// input read from a script file (lines "FROM-TO ACTION VALUE [player]"), printing the game's own log lines and, every 30 frames,
// where the player and the enemy are.
using System;
using System.IO;
using Rewired;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using ZalveLor;

public static class Program
{
    static string lastState;

    public static int Main(string[] args)
    {
        string script = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "walk.input");
        int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
        Scenes.Register();
        InputScript.Load(script);
        SceneManager.LoadScene(0);
        for (int frame = 0; frame < frames; frame++)
        {
            InputScript.ApplyFrame(frame);
            Engine.Frame();
            if (frame == 1)
                Console.WriteLine("[start] settings: resolution " + Screen.width + "x" + Screen.height + ", quality " + QualitySettings.GetQualityLevel() + ", vsync " + QualitySettings.vSyncCount);
            var player = PlayersManager.Instance != null ? PlayersManager.Instance.MainPlayer : null;
            var state = player != null ? player.actionsFsm.ActiveStateName : null;
            if (state != lastState && player != null)
                Console.WriteLine("[start] frame " + frame + ": " + player.name + " ActionTree " + lastState + " -> " + state);
            lastState = state;
            if (frame % 30 == 0)
                Report(frame);
        }
        Engine.Quit();
        return 0;
    }

    static void Report(int frame)
    {
        var players = PlayersManager.Instance;
        if (players == null || players.MainPlayer == null)
        {
            Console.WriteLine("[start] frame " + frame + ": scene " + SceneManager.GetActiveScene().name);
            return;
        }
        var rhino = players.MainPlayer;
        var line = "[start] frame " + frame + ": scene " + SceneManager.GetActiveScene().name + ", " + rhino.name + " at " + rhino.transform.position
            + (rhino.facingRight ? " facing right" : " facing left") + ", state " + rhino.actionsFsm.ActiveStateName;
        var sheep = GameObject.Find("Sheep");
        if (sheep != null)
        {
            var target = sheep.GetComponentInChildren<AITargetCtrl>().bestTarget;
            line += "; Sheep at " + sheep.transform.position + ", target " + (target != null ? target.name : "none");
        }
        Console.WriteLine(line);
    }
}
