using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoveObjectFromGame : MonoBehaviour
{
    public bool piecesStayThere;
    
    private bool m_StartAnimation;
    private bool m_AnimationStarted;
    
    //Time to wait for animation
    public float timeToAnimate = 5f;
    
    //Time to destroy platform
    public float timeToDestroy = 10f;
    
    //Speed of disappear
    public float disappearSpeed = 0.3f;
    
    //How deep the parent object goes
    public float yDelta = 3;
    
    private void Start()
    {
        //Destroy this component in x time
        Destroy(this, timeToDestroy);
        
        // Sets m_StartAnimation after timeToAnimate seconds. FixedUpdate does nothing until then.
        StartCoroutine(StartAnimation());
        Debug.Log("Coroutine started");
        
    }

    private void FixedUpdate()
    {
        if (m_StartAnimation)
        {
            // This runs once, on the first physics step after the wait.
            if (!m_AnimationStarted)
            {
                if (piecesStayThere)
                {
                    SetKinematic();
                }

                DisableCollider();
                m_AnimationStarted = true;
            }
            
            // The target is worked out again from the current position each step, so the object
            // never settles. It keeps dropping yDelta * disappearSpeed per step, e.g. 3 * 0.3 =
            // 0.9 units.
            if (!piecesStayThere)
            {
                //Move parent object on Y axis
                Vector3 newPos = 
                    Vector3.Lerp(
                        new Vector3(transform.position.x, transform.position.y, transform.position.z), 
                        new Vector3(transform.position.x, transform.position.y - yDelta, transform.position.z), 
                        disappearSpeed);
            
                transform.position = new Vector3(newPos.x, newPos.y, newPos.z);
            }
        }
    }
    
    //Bool to start animation after x time passes
    private IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(timeToAnimate);
        
        Debug.Log("Animation starts right now");
        m_StartAnimation = true;
    }


    //Disable collider
    private void DisableCollider()
    {
        Collider collider = GetComponent<Collider>();
        if(collider != null)
        {
            // The collider becomes a trigger, so it stops blocking but still reports overlaps.
            collider.isTrigger = true;
        }
    }

    //To stop the object from falling when all pieces of the parent object stay in place
    private void SetKinematic()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }
    }
}
