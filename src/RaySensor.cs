/*
 * Each physics step casts a ray from this object along the facing side of the parent
 * PlayerController and sets colliding when any hit collider carries one of objectTags. The side is
 * read anew at every cast, and Update draws the direction in the scene view when debug is on.
 */
using UnityEngine;

public class RaySensor : MonoBehaviour {
    public string[] objectTags;

    public bool colliding;

    public float rayLength = 3;

    public bool debug = true;

    private PlayerController m_Pc;

    void Start() {
        m_Pc = GetComponentInParent<PlayerController>();
        if (m_Pc == null) {
            Debug.LogWarning("No PlayerController for Raycast");
            return;
        }
    }

    void FixedUpdate() {
        RaycastWalls();
    }

    private Vector3 GetForwardVector() {
        return m_Pc.facingRight ? transform.right : -transform.right;
    }

    private void RaycastWalls() {
        // RaycastAll returns every collider along the ray, not just the nearest, so a matching tag
        // behind a non-matching object still counts; colliding turns false when no hit matches.
        var hits = Physics.RaycastAll(transform.position, GetForwardVector(), rayLength);
        var hitCount = 0;
        foreach (var hit in hits) {
            if (TagInTags(hit.collider.tag)) {
                hitCount++;
            }
        }
        if (hitCount > 0) {
            colliding = true;
        } else {
            colliding = false;
        }


    }

    private bool TagInTags(string tag) {
        foreach (var t in objectTags) {
            if (tag == t) {
                return true;
            }
        }
        return false;
    }

    private void Update() {
        if (debug) {
            Debug.DrawRay(transform.position, GetForwardVector(), Color.cyan);
        }
    }
}
