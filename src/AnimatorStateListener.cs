/*
 * Polls the Animator's layer 0 each frame and raises AnimatorStateChange with the new state info
 * whenever the full path hash differs from the previous frame's. The baseline is taken in Start,
 * so the state active at start is never reported.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorStateListener : MonoBehaviour
{
    public delegate void AnimatorStateChangeHandler(AnimatorStateInfo info);

    public event AnimatorStateChangeHandler AnimatorStateChange;

    private Animator animator;
    private int layerIndex;
    private int lastPathHash;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        layerIndex = 0;
        lastPathHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
    }

    // Update is called once per frame
    void Update()
    {
        int newPathHash = animator.GetCurrentAnimatorStateInfo(layerIndex).fullPathHash;

        if( newPathHash != lastPathHash )
        {
            if( AnimatorStateChange != null )
            {
                var info = animator.GetCurrentAnimatorStateInfo(layerIndex);

                AnimatorStateChange(info);
            }
        }

        // Updated every frame whether or not anyone is subscribed, so each change is reported at
        // most once.
        lastPathHash = newPathHash;
    }
}
