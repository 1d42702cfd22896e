
/*
 * Exposes a public method that destroys this component's whole game object.
 */
namespace ZalveLor
{
    public class DestroyableObjectCtrl : BaseBehaviour {

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
