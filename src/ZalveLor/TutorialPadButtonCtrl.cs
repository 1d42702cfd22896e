/*
 * A tutorial pad button whose id TutorialPadCtrl matches when showing keys.
 */
namespace ZalveLor
{
    public class TutorialPadButtonCtrl : BaseBehaviour
    {
        public string id;

        public void Animate()
        {
        }
    }
}
