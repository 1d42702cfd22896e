// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired's UI input module): src/ only finds it to reach its EventSystem; it sends no UI events.
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
    }
}
