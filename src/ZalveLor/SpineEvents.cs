/*
 * Exposes one read-only static event-name string shared by callers.
 */
namespace ZalveLor
{
    public class SpineEvents
    {
        public readonly static string Footstep = "SND_Footstep";
    }
}
