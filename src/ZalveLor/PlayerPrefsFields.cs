/*
 * String keys for stored player preferences, kept as constants so every read and write uses the
 * same spelling.
 */
namespace ZalveLor
{
    public static class PlayerPrefsFields
    {
        public const string GamePlayers = "game_players";
        public const string GameNextSpawnPoint = "Game_NextSpawnPoint";

        public const string GameLastCheckpoint = "Game_LastCheckPoint";
    }
}
