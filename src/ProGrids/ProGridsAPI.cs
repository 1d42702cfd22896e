using UnityEngine;

namespace ProGrids
{
	/// <summary>
	/// Valid snapping units. Note that using Parsec as a snapping unit has no special bearing on space travel speeds.
	/// </summary>
	public enum SnapUnit
    {
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
    }

	/// <summary>
	/// Valid axis for snapping.
	/// </summary>
	public enum Axis
    {
		/// <summary>
		/// Shares its name with ZalveLor.Conditions.Axis; qualify where both are imported.
		/// </summary>
		None = 0,
		X = 1,
		Y = 2,
		Z = 4,
		NegX = 8,
		NegY = 22,
		NegZ = 50,
    }
}
