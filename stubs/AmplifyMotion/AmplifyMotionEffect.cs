// Stand-in for AmplifyMotionEffect (Amplify Motion, global namespace): a camera component the settings switch on and off; blurs nothing.
using UnityEngine;

public class AmplifyMotionEffect : MonoBehaviour
{
}
