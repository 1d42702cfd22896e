using Rewired;
using Rewired.Integration.PlayMaker;
using Rewired.Integration.UnityUI;

#pragma warning disable 1591, 1587

namespace Rewired.Integration.PlayMaker {
    public enum CompareOperation {
        /// <summary>
        /// None is the zero value, so a default-initialised CompareOperation holds None rather than
        /// LessThan.
        /// </summary>
        None,
        LessThan,
        LessThanOrEqualTo,
        EqualTo,
        NotEqualTo,
        GreaterThanOrEqualTo,
        GreaterThan
    }
    public enum ControllerTemplateType {
        Gamepad,
        RacingWheel,
        HOTAS,
        FlightYoke,
        FlightPedals,
        SixDofController
    }
}

namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }
}

#pragma warning restore 1591, 1587
