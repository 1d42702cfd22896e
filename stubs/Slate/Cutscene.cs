// Stand-in for Slate (Slate cinematic sequencer): src only imports the namespace, so it holds just the library's cutscene component.
using UnityEngine;

namespace Slate
{
    public class Cutscene : MonoBehaviour
    {
    }
}
