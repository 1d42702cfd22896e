
namespace ZalveLor
{
    public class DestroyableObjectCtrl : BaseBehaviour {

        public void DestroySelf()
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }
}
