/*
 * Plain mutable container of save values: flags that start false, a spawn point name and a float
 * hit-point value.
 */
namespace DefaultNamespace
{
    public class SaveGameState
    {
        public bool gRhinoTransformed = false;
        /// <summary>
        /// Left null until something assigns it, since no default is given.
        /// </summary>
        public string gNextSpawnPoint;
        public float gRhinoHp;
        public bool gRhinoUppercutUnlocked = false;
        public bool gRhinoShotgunUnlocked = false;


        public bool tcSheepEncountered = false;
        public bool tcSlime1Destroyed = false;
        public bool tcSlime2Destroyed = false;
        public bool tcPlatTubeDestroyed = false;
    
    }
}
