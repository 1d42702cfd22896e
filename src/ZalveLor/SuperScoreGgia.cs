/*
 * Holds two score tallies behind a lazily created singleton. SuperScoreGgia keeps counts of kills,
 * life, hits and gate score next to static scoring constants. SuperScoreGgiaManager.Instance hands
 * the same pair of records to every caller.
 */
using System.Runtime.InteropServices.ComTypes;
using UnityEngine;

namespace ZalveLor {
    /// <summary>
    /// Only stores counts; it does not combine them with the scoring constants itself.
    /// </summary>
    public class SuperScoreGgia {
        private int sheepKilled;
        private int playersKilled;
        private int lifeRemaining;
        private int gateScore;
        private int accuracy;
        private int totalHits;
        private int goodHits;

        public SuperScoreGgia() {
            sheepKilled = 0;
            this.playersKilled = 0;
            this.gateScore = 0;
        }

        public int SheepKilled {
            get { return sheepKilled; }
            set { sheepKilled = value; }
        }

        public int PlayersKilled {
            get { return playersKilled; }
            set { playersKilled = value; }
        }

        public int LifeRemaining {
            get { return lifeRemaining; }
            set { lifeRemaining = value; }
        }

        public int Accuracy {
            get { return accuracy;}
        }
        
        public int TotalHits {
            get { return totalHits;}
            set { totalHits = value; }
        }
        
        public int GoodHits {
            get { return goodHits;}
            set { goodHits = value; }
        }
        /// <summary>
        /// Computed on each read rather than stored: 10 total hits and 7 good hits give 3 missed.
        /// </summary>
        public int MissedHits {
            get { return totalHits - goodHits;}
        }
        public int GateScore {
            get { return gateScore;}
            set { gateScore = value; }
        }

        /// <summary>
        /// These are writable statics, shared by all instances of the class.
        /// </summary>
        public static
            int LIFE_SCORE_MULTIPLIER = 2;

        public static
            int SHEEP_KILL_SCORE = 100;

        public static
            int PLAYER_KILL_SCORE = 2000;
        
        
    }

    /// <summary>
    /// The private constructor means the manager is only created through Instance, which creates
    /// both score records at once.
    /// </summary>
    public class SuperScoreGgiaManager {
        private static SuperScoreGgiaManager _instance;

        private SuperScoreGgiaManager() {
            RhinoScoreGgia = new SuperScoreGgia();
            MetalRhinoScoreGgia = new SuperScoreGgia();
        }

        public SuperScoreGgia RhinoScoreGgia {
            get; set;
        }

        public SuperScoreGgia MetalRhinoScoreGgia {
            get; set;
        }

        public static SuperScoreGgiaManager Instance {
            // The first access creates the instance; later accesses return that same one.
            get { return _instance ?? (_instance = new SuperScoreGgiaManager());}
        }
    }
    
}
