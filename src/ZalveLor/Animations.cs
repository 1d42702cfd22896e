using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace ZalveLor {
  public static partial class Animations {
    /// <summary>
    /// Static fields with no initializer start null; each list must be assigned before any lookup
    /// or Count call on it.
    /// </summary>
    public static List<string> Rat;
    public static List<string> Brix;
    public static List<string> Dix;
    public static List<string> Ram;
    public static List<string> Boar;
    public static List<string> BoarRotten;
    public static List<string> FleshZombie;
    public static List<string> Junkie;
    public static List<string> Rhino;
    public static List<string> SheepNew;
  }

}
