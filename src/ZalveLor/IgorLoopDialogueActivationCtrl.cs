/*
 * Turns on the loop dialogue in the assigned data manager every time this object is enabled.
 */
using ZalveLor.SaveGame;

namespace ZalveLor
{
    public class IgorLoopDialogueActivationCtrl : BaseBehaviour
    {
        public BoarRingDataManager dm;
        void OnEnable()
        {
            dm.ActivateIgorLoopDialogue(true);
        }
    }
}
