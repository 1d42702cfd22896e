/*
 * Enumerates the save game entries, grouped by name prefix. Members have no explicit values and
 * count up from 0 in declaration order, so G_Rhino_Transformed is 0 and the 83rd member,
 * BR_Igor_Wave_Started_Once, is 82. Inserting, deleting or reordering a member shifts every later
 * number, so any saved numeric value would then read back as a different entry. Appending at the
 * end keeps all earlier numbers unchanged.
 */
using UnityEngine;

namespace ZalveLor.SaveGame
{
    public enum SaveGameIdentifier
    {
        G_Rhino_Transformed,
        G_Next_SpawnPoint,
        G_Rhino_Hp,
        G_Rhino_Uppercut_Unlocked,
        G_Rhino_Torpedo_Unlocked,
        G_Rhino_Shotgun_Unlocked,

        /// <summary>
        /// This block starts at 6, after the six G_ entries above it.
        /// </summary>
        TC_Sheep_Encountered,
        TC_Slime1_Destroyed,
        TC_Slime2_Destroyed,
        TC_PlatTube_Destroyed,
        TC_ChaseSequence_Done,
        SM_JunkieSequence_Done,
        SM_Slime1_Destroyed,
        RC_PlatArena_Destroyed,
        RC_KingMeet_Done,
        RC_KingShard_Done,
        RC_BollocksReveal_Done,
        RC_BrixSequence_Done,
        RC_PlatHidden_Destroyed,

        /// <summary>
        /// Numbering carries on across the blank line, so G_Rhino_Coins is 19 and does not restart
        /// at 0.
        /// </summary>
        G_Rhino_Coins,
        G_Rhino_ShotgunShells,
        G_Already_Played_Game,
        G_Last_Scene_Name,
        G_Last_Checkpoint_Name,
        RC_Destroyed_State,
        RC_ArenaKing_Done,
        RC_ArenaRockHole_Done,
        TC_Logo_Passed,
        SM_WaveSlime_Done,
        SM_WaveCorner_Done,
        SM_WaveStile_Done,
        G_Fresh_Restart,
        LR_Arena_Done,
        G_Last_Song,
        G_Tutorial_Parry_Done,
        G_Next_Level_Name,
        LR_Arena_Portico_Done,
        TS_Arena_Streets_Done,
        TS_Arena_Bomb_Done,
        TS_Arena_Ring_Done,
        TS_Arena_Train_Done,
        BR_Arena_Done,
        G_Rhino_Bottles_Full,
        G_Rhino_Bottles_Empty,
        LR_Arena_Wall_Broken,
        LR_PlatPortico_Destroyed,
        G_BetaStartSave_Reset,
        G_All_Specials_Unlocked,
        RC_OpenSpaceWave_Done,
        G_Next_Level_Preload,
        LR_Arena_Bridge_Done,
        LR_Arena_Saw_Done,
        TS_Arena_RightStreets_Done,
        LR_Mario_Platform_Destroyed,
        G_Wilhelm_Scream_Done,
        SM_Plat_PileDriver_Stile_Destroyed,
        TC_Slime_Puzzle_Destroyed,
        TC_Vivian_Running_Cutscene_Done,
        SM_Barrel_Puzzle_Done,

        /// <summary>
        /// SW_Song_Timestamp is 59. Blank lines never reset the count, and the last member here is
        /// 82.
        /// </summary>
        SW_Song_Timestamp,
        TS_Barrel_Puzzle_Done,
        TS_Bomb_Exploded,
        CR_Platform_Top_Destroyed,
        SW_Platform_Torpedo_End_Destroyed,
        SW_Platform_Uppercut_End_Destroyed,
        RC_Crossroad_Platform_Destroyed,
        LR_Hidden_Torpedo_Platform_Destroyed,
        SM_TrashBin_Junkie_Position,
        SM_TrashBin_Stile_Position,
        LR_TrashBin_Position,
        G_Keep_Pitch_Unchanged,
        G_Use_Last_Song_Timestamp,
        SM_Barricade_Cutscene_Played,
        TC_Sheep_Stomp_Killed,
        BR_Igor_Last_Dialogue_Done,
        BR_Arena_Attempted_At_Least_Once,
        G_Level_Loaded_Because_Of_Player_Death,
        SM_TrashBin_Corner_Position,
        SM_At_Least_One_Arena_Done,
        TS_Default_Music_Triggered,
        G_Rage_Mode_Entered_Once,
        RC_Brix_Wave_Started_Once,
        BR_Igor_Wave_Started_Once
    }
}
