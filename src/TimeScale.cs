/*
 * Each frame while active, copies timeScale into Unity's global Time.timeScale, and releasing T
 * toggles whether it is applied.
 */
using UnityEngine;

public class TimeScale : MonoBehaviour
{
    public float timeScale = 1;
    public bool active = true;
    // Update is called once per frame
    void Update()
    {
        // When inactive, the last value written stays in effect.
        if (active)
        {
            Time.timeScale = timeScale;
        }

        if (Input.GetKeyUp(KeyCode.T))
        {
            active = !active;
        }
    }
}
