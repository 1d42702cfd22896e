/// <summary>
/// The counter moves that can avoid an attack.
/// </summary>
public enum CounterType
{
    Parry,
    Evasion,
    ParryAndEvasion
}
