/*
 * Spawns a full-screen blood overlay under one registered spawner: Awake stores the spawner in a
 * static property, and the static spawn method picks the prefab for the requested intensity,
 * instantiates it as a child of that spawner, mirrors it at random and stretches it to its
 * anchors.
 */
using UnityEngine;

public class CameraBloodSpawner : MonoBehaviour
{
    public GameObject bloodLow;
    public GameObject bloodMedium;
    public GameObject bloodHigh;

    public static CameraBloodSpawner Instance { get; private set; }
    public void Awake()
    {
        // Each Awake overwrites Instance, so the spawner that woke last is the one used.
        Instance = this;
    }

    public static GameObject spawnBlood(BloodIntensity intensity)
    {
        if (!CheckInstance()) return null;

        GameObject obj = null;
        switch (intensity)
        {
            case BloodIntensity.low: obj = Instance.bloodLow; break;
            case BloodIntensity.medium: obj = Instance.bloodMedium; break;
            case BloodIntensity.high: obj = Instance.bloodHigh; break;
        }

        var newObj = GameObject.Instantiate(obj, Instance.transform);
        var rectTransf = newObj.GetComponent<RectTransform>();
        // rnd is 0 to 3 with equal odds; even values flip x and values of 2 or more flip y, so 0
        // gives (-1,1), 1 gives (1,1), 2 gives (-1,-1) and 3 gives (1,-1).
        int rnd = Random.Range(0, 4);
        bool mirrorX = rnd % 2 == 0;
        bool mirrorY = rnd / 2 >= 1;
        rectTransf.localScale = new Vector3(mirrorX ? -1 : 1, mirrorY ? -1 : 1, 1);
        // Zero offsets put the rect's edges exactly on its anchors.
        rectTransf.offsetMin = Vector2.zero;
        rectTransf.offsetMax = Vector2.zero;
        return newObj;
    }

    static bool CheckInstance()
    {
        if (Instance == null)
        {
            Debug.LogError("CameraBloodSpawner instance not available.");
            return false;
        }
        return true;
    }

    public enum BloodIntensity
    {
        low,
        medium,
        high
    }
}
