/*
 * Keeps a flag saying whether the barrel lies on its side, worked out from the transform's Euler
 * angles. Start and Update both call IsBarrelHorizontalEx, which also copies the raw Z and X
 * angles into serialized fields so they can be watched in the Inspector. IsHorizontal exposes the
 * result read-only.
 */
using ZalveLor;
using UnityEngine;

public class BarrelController : MonoBehaviour
{
    public BarrelArchetype BarrelArchetype; //the object that houses and helps generating object the behavior and other things

    [Header("Rotation Check")]
    [SerializeField]
    private bool isHorizontal = false;


    [Header("Other Properties")]
    [SerializeField]
    private EBarrelType barrelType = EBarrelType.Normal;


    [SerializeField]
    private float currentRotZ;
    [SerializeField]
    private float currentRotX;


    [SerializeField]
    private float targetRotation = 90.0f;
    [SerializeField]
    private float upperLimit = 30f;
    [SerializeField]
    private float lowerLimit = 30f;

    #region Public Properties
    public bool IsHorizontal {
        get {
            return isHorizontal;
        }
    }

    public EBarrelType BarrelType {
        get { return barrelType; }
        private set { barrelType = value; }
    }

    #endregion Public Properties

    #region Mono

    // Use this for initialization
    void Start () {
            isHorizontal = IsBarrelHorizontalEx();

    }

    void Update() {
        isHorizontal = IsBarrelHorizontalEx();
    }

    #endregion Mono


    private bool IsBarrelHorizontal() {
        float rot_Z = Mathf.Abs(transform.rotation.eulerAngles.z);
        return rot_Z >= targetRotation - lowerLimit && rot_Z <= targetRotation + upperLimit;
    }

    /// <summary>
    /// Z passes inside the band target - lowerLimit to target + upperLimit, or inside the same band
    /// around 360 - target. With the defaults 90, 30 and 30 that means 60 to 120 or 240 to 300
    /// degrees, so 270 passes and 180 fails. X passes only when it is approximately 90.
    /// </summary>
    private bool IsBarrelHorizontalEx() {
        float rot_Z = Mathf.Abs(transform.rotation.eulerAngles.z); //if z rotated
        float rot_X = Mathf.Abs(transform.rotation.eulerAngles.x); //if x rotated

        currentRotZ = rot_Z;
        currentRotX = rot_X;

        bool cond_Z = rot_Z >= targetRotation - lowerLimit && rot_Z <= targetRotation + upperLimit ||
                      rot_Z >= Mathf.Abs(360.0f - targetRotation) - lowerLimit && rot_Z <= Mathf.Abs(360.0f - targetRotation) + upperLimit;
        bool cond_X = Mathf.Approximately(rot_X, 90.0f);

        return cond_Z || cond_X;
    }

    public enum EBarrelType {
        Normal,
        Explosive
    }
}
