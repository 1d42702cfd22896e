/*
 * Moves and aims the camera every physics step. It follows player1, or the midpoint of both
 * players, at the offset fixed in Start, and clamps x and z to a box. Field of view, tilt and
 * projection ease toward the GeneralTrigger held in cameraTrigger while it is occupied, and toward
 * this component's defaults otherwise. Orthographic switches are delegated to a MatrixBlender on
 * the same object. Arena triggers can freeze movement through canChange until countEnemys reaches
 * the trigger's numberOfEnemys.
 */
using UnityEngine;

public class FollowPlayerAction : MonoBehaviour
{
    public float DampTimeCameraMove = 0.1f;
    private Vector3 velocity = Vector3.zero;

    public GameObject player1;
    public GameObject player2;
    public Camera mainCamera;

    [HideInInspector]
    public Vector3 distance;

    private Vector3 offset;
    private Vector3 place;
    private Vector3 pos;

    /// <summary>
    /// Minimo and Maximo bound only x and z with one player; Minimo2 and Maximo2 do the same with
    /// two players.
    /// </summary>
    public Vector3 Minimo;
    public Vector3 Maximo;

    public Vector3 Minimo2;//é para ter duas possibildades de camera focavel

    public Vector3 Maximo2;//é para ter duas possibildades de camera focavel

    // distance from player 1 to player 2
    float k;

    public float defaultZoom;

    public float defaultTimeZoomPlay1;

    public float defaultTimeZoomPlay2;

    /// <summary>
    /// Subtracted from the look vector's y, so the camera aims L units above the followed point.
    /// </summary>
    float L = 2f;//multiplier
    //para a rotação
    public float defaultRotation;
    public float defaultTimeToRotation;

    [HideInInspector]
    public bool play2;

    /// <summary>
    /// When this equals cameraTrigger.numberOfEnemys after an arena, the lock clears and the count
    /// is zeroed.
    /// </summary>
    public int countEnemys;//first int that decide when camera can change

    bool canChange; //second bool that decide when camera can change

	//Different camera
	Matrix4x4 ortho;
	Matrix4x4 perspective;
	float orthographicSize;
	float aspect;
	float fov;
	float near;
	float far;


	MatrixBlender blender;

	/// <summary>
	/// Set when a blend to orthographic starts, so the blend is requested once on entry and
	/// reversed once on exit.
	/// </summary>
	bool isOrtho;

	//WasInside
	bool wasInside;
	bool ACC;//ACC means "area can change"

	public bool cameraStopEVER;//to know if the camera can stop(focus everything all the time)

	[HideInInspector]
	public GeneralTrigger cameraTrigger;
    private void Start()
    {
		if (player2 == null)
		{
			play2 = false;
			offset = transform.position - player1.transform.position;
		}

		else
		{
			play2 = true;
			// The camera is first moved so its x sits on the midpoint; the offset is then measured
			// from that midpoint, and y and z keep their scene values.
			transform.position = new Vector3((player1.transform.position.x + player2.transform.position.x) / 2, transform.position.y, transform.position.z);
			offset = transform.position - (player1.transform.position + player2.transform.position) / 2;
		}
    }

    private void FixedUpdate()
    {
        if (player2 != null)
        {
            distance = player1.transform.position - player2.transform.position;
            k = (distance).magnitude;
        }

		blender = GetComponent<MatrixBlender>();
		aspect = (float)Screen.width / (float)Screen.height;
		fov = mainCamera.fieldOfView;
		near = mainCamera.nearClipPlane;
		far = mainCamera.farClipPlane;
		perspective = Matrix4x4.Perspective(fov, aspect, near, far);

		if (cameraTrigger != null && cameraTrigger.goToOrtho == true && cameraTrigger.Inside == true && isOrtho==false)//to go to ORTHO camera
		{
			orthographicSize = cameraTrigger.orthoScale;
			// Half-height is orthoScale and half-width is that times the aspect; scale 5 on 16:9
			// gives x from -8.89 to 8.89.
			ortho = Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, near, far);
			blender.BlendToMatrix(ortho, 1.0f,"ortho");
			isOrtho = true;
		}

		if (cameraTrigger != null && cameraTrigger.Inside == false && isOrtho == true)
		{
			// The "persp" tag makes MatrixBlender reset the camera to its own computed projection
			// once the blend ends.
			blender.BlendToMatrix(perspective, 1.0f, "persp");
			isOrtho = false;
		}
		//*****************************************************//end of switch to ortho
		float aa = 0.0f;//needed for zoom
		float FOV1;
		float FOV2;
		// aa is zero on every step, so each SmoothDamp call starts from rest. This branch runs
		// only while the field of view is at least zoomNumber1Play.
		if (cameraTrigger != null && cameraTrigger.zoom == true && cameraTrigger.Inside == true && mainCamera.fieldOfView >= cameraTrigger.zoomNumber1Play)
		{
			FOV1 = cameraTrigger.zoomNumber1Play;
			// Above zoomNumber2PlayMax+10 becomes zoomNumber2PlayMax, and below
			// zoomNumber2PlayMin+10 becomes zoomNumber2PlayMin; the second check sees the first's
			// result. FOV1 40 and k 6 give 24, which passes unchanged with min 13 and max 16.5.
			FOV2 = FOV1 * k * 0.1f;
			if (FOV2 > cameraTrigger.zoomNumber2PlayMax + 10)
			{
				FOV2 = cameraTrigger.zoomNumber2PlayMax;
			}
			if (FOV2 < cameraTrigger.zoomNumber2PlayMin + 10)
			{
				FOV2 = cameraTrigger.zoomNumber2PlayMin;
			}
			if (player2 == null)
			{
				mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, FOV1, ref aa, cameraTrigger.timeToZoom1Play);
			}
			else
			{
				mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, FOV2, ref aa, cameraTrigger.timeToZoom2Play);
			}
		}
		else if (mainCamera.fieldOfView!=defaultZoom)
		{
			FOV1 = defaultZoom;
			// Here FOV2 is clamped to defaultZoom..defaultZoom+10; defaultZoom 60 and k 12 give
			// 72, cut to 70. With one player only FOV1 is used.
			FOV2 = FOV1 * k * 0.1f;
			if (FOV2 > defaultZoom + 10)
			{
				FOV2 = defaultZoom + 10;
			}
			if (FOV2 < defaultZoom)
			{
				FOV2 = defaultZoom;
			}
			if (player2 == null)
			{
				mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, FOV1, ref aa, defaultTimeZoomPlay1);
			}
			else
			{
				// The players' height difference (player1 minus player2) adds three degrees per
				// unit to the target.
				mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, FOV2 + (distance.y * 3), ref aa, defaultTimeZoomPlay2);
			}

		}

		//*****************************************************//end of switch to zoom


		//ROtation

		if (cameraTrigger != null && cameraTrigger.yRotation == true && cameraTrigger.Inside == true)
		{
			// timeToYRotation is a Lerp fraction per step, not a duration; 0.1 closes a tenth of
			// the remaining gap each step.
			L = Mathf.Lerp(L, cameraTrigger.yRotationNumber, cameraTrigger.timeToYRotation);
		}
		else if (L != defaultRotation)
		{
			L = Mathf.Lerp(L, defaultRotation, defaultTimeToRotation);
		}

		//camera follow player
		
		if (player2 == null)
        {
			if(cameraStopEVER == true)
			{
                offset = transform.position - player1.transform.position;

            }

			pos = new Vector3(offset.x, offset.y - L, offset.z);
			transform.rotation = Quaternion.LookRotation(-pos, new Vector3(0, 1, 0));
			if (cameraStopEVER == false) { 
				place = player1.transform.position + offset;
			TransformPositionChange(place);
				// Each bound check reads the position after the previous move and damps toward the
				// bound on that axis only.
				if (transform.position.x <= Minimo.x)
				{
					place = new Vector3(Minimo.x, transform.position.y, transform.position.z);
					TransformPositionChange(place);
				}
				if (transform.position.x >= Maximo.x)
				{
					place = new Vector3(Maximo.x, transform.position.y, transform.position.z);
					TransformPositionChange(place);
				}
				if (transform.position.z <= Minimo.z)
				{
					place = new Vector3(transform.position.x, transform.position.y, Minimo.z);
					TransformPositionChange(place);
				}
				if (transform.position.z >= Maximo.z)
				{
					place = new Vector3(transform.position.x, transform.position.y, Maximo.z);
					TransformPositionChange(place);
				}
			}
		}

        else
        {
			// The look vector's y also drops by a tenth of the players' distance and rises by one
			// plus a tenth of distance.y; k 10 with equal heights leaves offset.y - L.
			pos = new Vector3(offset.x, offset.y - k * 0.1f + 1 + (distance.y * 0.1f) - L, offset.z);
			transform.rotation = Quaternion.LookRotation(-pos, new Vector3(0, 1, 0));
			if (cameraStopEVER == false) { 
				place = (player1.transform.position + player2.transform.position) / 2 + offset;
			TransformPositionChange(place);
				if (transform.position.x <= Minimo2.x)
				{
					place = new Vector3(Minimo2.x, transform.position.y, transform.position.z);
					TransformPositionChange(place);
				}
				if (transform.position.x >= Maximo2.x)
				{
					place = new Vector3(Maximo2.x, transform.position.y, transform.position.z);
					TransformPositionChange(place);
				}
				if (transform.position.z <= Minimo2.z)
				{
					place = new Vector3(transform.position.x, transform.position.y, Minimo2.z);
					TransformPositionChange(place);
				}
				if (transform.position.z >= Maximo2.z)
				{
					place = new Vector3(transform.position.x, transform.position.y, Maximo2.z);
					TransformPositionChange(place);
				}
			}
		}//end of method to focus if two players
		

		// Inside an arena that cannot change, canChange is forced false and ACC remembers it, so
		// leaving unlocks at once. After an arena that could change, leaving keeps the camera
		// locked until the enemy counts match.
		if (cameraTrigger != null && cameraTrigger.Inside == true && cameraTrigger.Arena == true)
		{
			wasInside = true;
			if (cameraTrigger.thisArenaCanChange == false)
			{
				canChange = false;
				ACC = true;
			}
			else
			{
				ACC = false;
			}
		}
		else
		{
			if (wasInside == false)
			{
				canChange = true;
			}
			else if (cameraTrigger.numberOfEnemys == countEnemys)
			{
				wasInside = false; canChange = true; countEnemys = 0;
			}
			else if(ACC==true){
				canChange = true;
			}
			else
			{
				canChange = false;
			}
		}

		//Atualizar orto/perspective
		aspect = (float)Screen.width / (float)Screen.height;
		fov = mainCamera.fieldOfView;
		near = mainCamera.nearClipPlane;
		far = mainCamera.farClipPlane; 
		ortho = Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, near, far);
		perspective = Matrix4x4.Perspective(fov, aspect, near, far);
		blender = (MatrixBlender)GetComponent(typeof(MatrixBlender));
	}

	void TransformPositionChange(Vector3 place) // for second camera: boss fight
	{
		// Moves only while canChange is true; the shared velocity makes several calls in one step
		// continue one damped motion.
		if (canChange == true) { transform.position = Vector3.SmoothDamp(transform.position, place, ref velocity, DampTimeCameraMove); }
	}





}
