using UnityEngine;
using TMPro;

/// <summary>
/// Destroys its own GameObject timeD seconds after scheduling.
/// </summary>
public class Destroy : MonoBehaviour {
    public float timeD;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        Destroy(gameObject, timeD);
    }
}
