/*
 * Event payload for scene transitions: it names the scene left and the scene entered, and lists
 * extra scenes to load and scenes to unload. The lists start empty rather than null.
 * ScoreSceneArgs adds two Score values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace ZalveLor
{
    public class SceneEventArgs : EventArgs
    {
        public string fromScene;
        public string toScene;
        public List<string> additionalScenes = new List<string>();
        public List<string> unloadingScenes = new List<string>();
    }

    public class ScoreSceneArgs : SceneEventArgs
    {
        public Score rhinoScore;
        public Score metalRhinoScore;
    }
}
