/*
 * String keys that name pools, so all users share one spelling of each.
 */
namespace ZalveLor
{
    public static class PoolNames
    {
        public static readonly string Everything = "Everything";
        public static readonly string Audio = "Audio";
    }
}
