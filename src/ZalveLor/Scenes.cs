/*
 * Scene name constants. The string value, not the field name, is the scene's name, and some
 * differ: Main holds MainScene and VivianShack_Game holds ViviansShack_Game. The fields are static
 * readonly rather than const, so they are read at run time and cannot serve as switch case labels
 * or attribute arguments.
 */
namespace ZalveLor
{
    public static class Scenes
    {
        public static readonly string Main = "MainScene";
        public static readonly string City_Level = "City_Level";
        public static readonly string City_Arena = "City_Arena";
        public static readonly string TrainStation_Level = "TrainStation_Level";
        public static readonly string TrainStation_Arena = "TrainStation_Arena";
        public static readonly string TrainStation_Game = "TrainStation_Game";
        public static readonly string TrainStation_Test = "TrainStation_Test";
        public static readonly string TrainCrash_Game = "TrainCrash_Game";
        public static readonly string Sewers_Game = "Sewers_Game";
        public static readonly string Crossroad_Game = "Crossroad_Game";
        public static readonly string VivianShack_Game = "ViviansShack_Game";
        public static readonly string StreetsOfModena_Game = "StreetsOfModena_Game";
        public static readonly string LinkRoad_Game = "LinkRoad_Game";
        public static readonly string UI_CharacterSelection = "UI_CharacterSelection";
        public static readonly string UI_Tournament = "UI_Tournament";
        public static readonly string UI_Scoreboard = "UI_Scoreboard";
        /// <summary>
        /// The field name and the value differ here and on UI_Menu, which holds Title, so search by
        /// value when renaming a scene.
        /// </summary>
        public static readonly string UI_Menu_Standalone = "UI_PauseMenuNew";
        public static readonly string LevelLoading_Game = "LevelLoading_Game";
        public static readonly string UI_Menu = "Title";
        public static readonly string UI_Shop = "UI_Shop";
    }
}
