using UnityEngine;

// An attribute that lets you specify a Min - Max range for a field of type Vector2
public class MinMaxAttribute : PropertyAttribute {

	public float minLimit;
	public float maxLimit = 1f;

	/// <summary>
	/// Takes ints, but stores the limits as floats.
	/// </summary>
	public MinMaxAttribute(int min, int max) {
		this.minLimit = min;
		this.maxLimit = max;
	}

}
