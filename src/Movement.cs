/// <summary>
/// Which way a player moved along x in the last step; None when it stood still on that axis.
/// </summary>
public enum XMovement
{
    None,
    East,
    West
}

public enum YMovement
{
    None,
    Up,
    Down
}

public enum ZMovement
{
    None,
    North,
    South
}
