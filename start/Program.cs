// The start: stands in for Unity starting the game. It registers the scenes, loads build scene 0, then runs frames at 60 fps with
// input read from a script file (lines "FROM-TO ACTION VALUE [player]"), printing the game's own log lines, the changes of
// Rhino's ActionTree and the Sheep's Reactions states and, every 30 frames, where the player and the enemy are and the Sheep's life.
using System;
using System.IO;
using Rewired;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using ZalveLor;

public static class Program
{
    static string lastState;
    static string lastReaction;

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
            var sheep = GameObject.Find("Sheep");
            var reaction = sheep != null ? Reactions(sheep.GetComponent<PlayerController>()) : null;
            if (reaction != lastReaction && sheep != null)
                Console.WriteLine("[start] frame " + frame + ": Sheep Reactions " + lastReaction + " -> " + reaction
                    + ", life " + sheep.GetComponent<PlayerController>().life);
            lastReaction = reaction;
            if (frame % 30 == 0)
                Report(frame);
        }
        Engine.Quit();
        return 0;
    }

    // The Reactions FSM's state, or "off" while it is stopped (the ActionTree is the current FSM again).
    static string Reactions(PlayerController character)
    {
        var state = character.reactionsFsm.ActiveStateName;
        return string.IsNullOrEmpty(state) ? "off" : state;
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
            var enemy = sheep.GetComponent<PlayerController>();
            line += "; Sheep at " + sheep.transform.position + ", target " + (target != null ? target.name : "none")
                + ", life " + enemy.life + ", Reactions " + Reactions(enemy);
        }
        Console.WriteLine(line);
    }
}
