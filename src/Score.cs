/// <summary>
/// Holds kill counts, remaining life and accuracy, with shared static points per kill and a life
/// multiplier.
/// </summary>
public class Score 
{
    public static int LIFE_SCORE_MULTIPLIER = 2;
    public static int SHEEP_KILL_SCORE = 100;
    public static int PLAYER_KILL_SCORE = 2000;

    public int sheepKilled;
    public int playerKilled;
    public int lifeRemaining;
    public int accuracy;
}
