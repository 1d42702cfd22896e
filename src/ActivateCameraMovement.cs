using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Waits until the director is no longer playing, then hands the main camera a new animator
/// controller once.
/// </summary>
[RequireComponent(typeof(PlayableDirector))]
public class ActivateCameraMovement : MonoBehaviour
{
    public RuntimeAnimatorController animation;
    private PlayableDirector _pd;
    private bool _set;
    
    // Start is called before the first frame update
    void Start()
    {
        _pd = GetComponent<PlayableDirector>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_pd.state != PlayState.Playing && !_set)
        {
            // Camera.main must exist and carry an Animator, otherwise this line throws.
            var cameraAnimator = Camera.main.GetComponent<Animator>();
            cameraAnimator.runtimeAnimatorController = animation;
            // The flag makes the swap happen only once, even though the director stays stopped on
            // later frames.
            _set = true;
        }
    }
}
