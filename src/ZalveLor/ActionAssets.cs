/*
 * Enums for target side, prop activation mode and step move names.
 */
namespace ZalveLor
{
    public enum TargetPosition
	{
		Front,
		Back
	}

	public enum PropActivationType
	{
		Activate,
		Enable
	}


	public enum StepMoveName
	{
		/// <summary>
		/// Roll is set to 0 explicitly, and later members count up from it, so JumpOver ends at 14.
		/// </summary>
		Roll = 0,
	    Parry,
		Evasion,
		TechBlock,
		TechWalk,
		Slide,
		Uppercut,
		Machinegun,
		FirstGrab,
		GrabThrowFront,
		SecondGrab,
		GrabThrowBack,
		AirGrab,
		Clubsmash,
		JumpOver
	}

}
