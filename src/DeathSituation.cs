/// <summary>
/// Where the players last died: in the boar or the ram fight, or anywhere else (Normal).
/// </summary>
public enum DeathSituation
{
    Normal,
    Boar,
    Ram
}
