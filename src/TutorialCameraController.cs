using UnityEngine;

/// <summary>
/// The field holds a target, but the update methods are empty.
/// </summary>
public class TutorialCameraController : MonoBehaviour
{
	public TutorialStepController currentTarget;

	// Start is called before the first frame update
	void Start()
	{

	}

	void FixedUpdate()
	{

	}
}
