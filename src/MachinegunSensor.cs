/*
 * Trigger sensor whose isWall holds whether the last entering collider's tag is in wallTags; any
 * exit resets it to false.
 */
using UnityEngine;

public class MachinegunSensor : MonoBehaviour {

	public string[] wallTags;

	public bool isWall;

	private void OnTriggerEnter(Collider other)
	{
		isWall = IsWall (other.tag);
	}

	private void OnTriggerExit(Collider other)
	{
		isWall = false;
	}

	bool IsWall( string tag )
	{
		foreach (string ct in wallTags) {
			if (ct == tag) {
				return true;
			}
		}

		return false;
	}

}
