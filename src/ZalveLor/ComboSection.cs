/*
 * One serializable combo step: its input, type, optional FSM event and pause-cancelling inputs.
 */
namespace ZalveLor
{
	namespace Combos
	{
		[System.Serializable]
		public class ComboSection
		{
			public InputManager.InputAction inputAction;
			public ComboSectionType sectionType;

			public string fsmEventName;

			public InputManager.InputAction[] pauseCancelActions;
		}
	}
}
