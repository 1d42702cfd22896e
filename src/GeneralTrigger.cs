using UnityEngine;

/// <summary>
/// Triggers are divided into 3 general categories.
/// 1) The first is the kind you walk into once and it forever stays where you left it. Example, ZOOM. You can't really unzoom, so you walk into it and it stays zoomed forever
/// Possible problem of GeneralTrigger category 1: this particular trigger category only stops when you walk into another trigger, or the map ends.
/// 2) The second is the kind that does something and then backs to default in the opposite direction. Example, the bikevilde tutorial that says: "turn left and right with your mouse", and when you exit the trigger back to it's original value.
/// Possible problem of GeneralTrigger category 2: no problems yet.
/// 3) Third is the one that does something special: for now just spawn an enemy when you walk into it, then destroys itself. Possible to add more events like when all enemys die special things could happen
/// Possible problem of GeneralTrigger category 3: no problems yet.
/// </summary>

public class GeneralTrigger : MonoBehaviour
{
	/// <summary>
	/// Only true when every active player is inside; then this trigger becomes the camera's current
	/// trigger.
	/// </summary>
	public bool Inside;//to stop nothing happend when multiple triggers exist
	bool P1, P2;

	///
	/// Category 1
	///

	//zoom camera
	public bool zoom;
	public float zoomNumber1Play;
	public float zoomNumber2PlayMin;//as exemple 13 normal 16.5 min
	public float zoomNumber2PlayMax;//as exemple 13 normal 16.5 max
	public float timeToZoom1Play;
	public float timeToZoom2Play;

	//Rotation
	public bool yRotation;
	public float yRotationNumber;
	public float timeToYRotation;

	//Go to Orto
	public bool goToOrtho;
	public float orthoScale;

	//Acelerate/deaccelerate bike
	public bool aaudio;
	public float audioPitch;

	//Arena change
	public bool Arena;
	public bool thisArenaCanChange;

	///
	///Category 3
	///
	public float numberOfAreaSpawner;

	/// <summary>
	/// This array is replaced by all objects tagged AreaSpawner in the scene when the arena starts.
	/// </summary>
	public GameObject[] AreaSpawner;

	//spawn enemys
	public float numberOfEnemys;

	public GameObject[] enemys;

	protected FollowPlayerAction followPlayerAction;

	//big budget camera
	public bool newCamera;

	public GameObject CameraName;//for this i need to create an empty gameobject in the same place as the camera i want to activate, add to it the EnableAfterTransition.cs with the time to activate and put the StartEnableAfterTransition into the camera i want to deactivate

	protected Camera mainCamera
	{
		get { return Camera.main; }
	}

	void Start()
	{
		// Needs a main camera carrying FollowPlayerAction, or Update throws.
		followPlayerAction = mainCamera.GetComponent<FollowPlayerAction>();
	}

	/// <summary>
	/// Makes the arena spawn happen only once during the one second before the trigger is
	/// destroyed.
	/// </summary>
	bool canLanch=true;

	void Update()
	{
		if (followPlayerAction.player2 == null)
		{
			P2 = false;
			if (P1 == true) { Inside = true; followPlayerAction.cameraTrigger = this; }
			else { Inside = false; }

		}

		else
		{

			// With two players both must be inside; one player alone leaves Inside false.
			if (P1 == true && P2 == true) { Inside = true; followPlayerAction.cameraTrigger = this; }
			else { Inside = false; }
		}//checking if player is inside this specific trigger
		if (Arena == true && Inside == true)
		{
			if (canLanch == true)
			{
				AreaSpawner = GameObject.FindGameObjectsWithTag("AreaSpawner");//because of the need that it has to spawn enemys in arenas not this specific ones
				foreach (GameObject area in AreaSpawner)
				{

					area.GetComponent<AreaSpawner>().InstantiateEnemys();
				}
				canLanch = false;
			}
			// Destroy is called again each frame while inside, but the object goes one second
			// after the first call.
			Destroy(gameObject,1);
		}//activate Area spawners if inside arena
	}

	private void OnTriggerEnter(Collider other)
	{
		// Layer 8 marks player one and layer 9 player two.
		if (other.gameObject.layer == 8) { P1 = true; }
		if (other.gameObject.layer == 9) { P2 = true; }
			
		if (newCamera == true)
		{
			// Putting the main camera below the other camera makes the other one render on top;
			// exiting swaps the depths back.
			mainCamera.GetComponent<Camera>().depth = -2;
			CameraName.GetComponent<Camera>().depth = -1;//To decide what Camera had to be enabled
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == 8) { P1 = false; }
		if (other.gameObject.layer == 9) { P2 = false; }
		if (newCamera == true)
		{
			CameraName.GetComponent<Camera>().depth = -2;
			mainCamera.GetComponent<Camera>().depth = -1;//To decide what Camera had to be enabled
		}
	}
}
