// Stand-in for Cinemachine.CinemachineBrain (Cinemachine): src only checks whether the camera carries one.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
