/*
 * Enums for the sensor side (front, back or either) and the kind of wall.
 */
namespace ZalveLor.Sensors
{
    public enum Side
    {
        Front,
        Back,
        FrontOrBack,
    }

    public enum WallType
    {
        Regular,
        Breakable
    }

}
