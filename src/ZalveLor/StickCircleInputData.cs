/*
 * ScriptableObject asset describing one stick-circle special-move input: the FSM event to send,
 * the circle and direction to trace, button and airborne requirements, and tolerances. By default
 * the thresholds are 0.1 on each axis, 0.9 radial, 15 for the angular half threshold and 0.5 for
 * the maximum time between points.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "StickCircleData_New", menuName = "ZalveLor/Input/Stick Circle Input Data")]
    public class StickCircleInputData : ScriptableObject
    {
        public string fsmInputEvent;
        public SpecialMovesManager.SpecialMoveType moveName;
        public StickCircle circle;
        public CircleExecutionDirection direction;
        public bool symmetrical;
        public bool usePolarCoords;
        public InputManager.InputAction input;
        public bool requireHoldInput;
        public bool requirePlayerAirborne;
        public bool requiresUnlock;
        public InputManager.InputAction holdInput;
        public string alternativeFsmInputEvent;

        public float xThreshold = .1f;
        public float yThreshold = .1f;
        public float radialThreshold = .9f;
        public float angularHalfThreshold = 15f;
        public float maxTimeBetweenPoints = .5f;
    }
}
