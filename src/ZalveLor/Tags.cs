/*
 * Tag name strings for CompareTag checks, plus isPlayer, which tests a component's GameObject
 * against the Player tag.
 */
using UnityEngine;

namespace ZalveLor
{
    public static class Tags
    {
        public static string Player = "Player";
        public static string Enemy = "Enemy";
        public static string Ground = "Ground";
        public static string Wall = "Wall";
        public static string BreakableWall = "BreakableWall";
        public static string Level = "Level";
        public static string VisibilityChecker = "VisibilityChecker";
        
        public static string PushableObject = "PushableObject";
        
        public static string BorderKey = "BorderKey";
        
        public static string ShowMovesText = "ShowMovesText";

        
        public static bool isPlayer(Component component) { 
            // CompareTag compares without allocating a string, and Unity reports an error if the
            // tag is not defined in the project.
            return component.CompareTag(Tags.Player); 
        }
    }
}
