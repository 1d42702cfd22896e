/*
 * Sets the arena-attempted save flag to true every time this object becomes enabled.
 */
using ZalveLor.SaveGame;

namespace ZalveLor
{
    public class IgorArenaPlayedOnceActivationCtrl : BaseBehaviour
    {
        void OnEnable()
        {
            SaveGameManager.SaveIdentifier(SaveGameIdentifier.BR_Arena_Attempted_At_Least_Once, true, string.Empty);
        }
    }
}
