/*
 * Works out on every frame whether the barrel lies on its side, on a PlayerBehaviour base. Start
 * and Update recompute isHorizontal from the transform's Euler angles and mirror the raw Z and X
 * angles into Inspector fields. The flag and the barrel kind are exposed through read-only
 * properties.
 */
using UnityEngine;
using ZalveLor;
using ZalveLor.Sensors;

public class BarrelProperties : PlayerBehaviour
{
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

    private PlayerSensor _sensor;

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
    /// Z passes within target - lowerLimit to target + upperLimit or the matching band around 360 -
    /// target. With 90, 30 and 30 this gives 60 to 120 and 240 to 300 degrees. X passes only when
    /// approximately 90.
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

    /// <summary>
    /// The setter on BarrelType is private, so the kind is chosen through the serialized field.
    /// </summary>
    public enum EBarrelType {
        Normal,
        Explosive,
        Nitro,
        ExplosiveThrow
    }
}
