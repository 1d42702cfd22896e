// Stand-in for DarkTonic.MasterAudio (Master Audio): src only imports the namespace, so it holds just the library's main component.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
    }
}
