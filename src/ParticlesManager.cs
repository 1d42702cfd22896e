/*
 * Plays or stops drag and explosion particle effects held by game objects set in the inspector. It
 * also rotates the drag effect's parent according to the player's horizontal movement. EDragType
 * chooses between the normal and the enhanced owner/parent pair. The PlayerController that Start
 * fetches from this same object is read only by SetDragParticlesDirection.
 */
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
    public enum EAction
    {
        Play,
        Stop
    }

    public enum EDragType
    {
        Normal,
        Enhanced
    }


    public GameObject dragParticlesOwner;

    public GameObject dragParticlesParent;

    public GameObject dragEnhancedParticlesOwner;

    public GameObject dragEnhancedParticlesParent;

    public GameObject explosionParticlesOwner;

    /// <summary>
    /// Fetched from this game object in Start. If it is missing, only a log message is written.
    /// </summary>
    private PlayerController _playerController;

    void Start()
    {
        this._playerController = this.GetComponent<PlayerController>();
        if (_playerController == null)
        {
            Debug.Log("No barrel player controller");
        }
    }

    public void HandleDragParticles(EAction action, EDragType dragType)
    {
        // The owner's own ParticleSystem is optional. Its children are still played or stopped by
        // the loop below.
        ParticleSystem ownerParticleSystem = dragType == EDragType.Normal ?
            this.dragParticlesOwner.GetComponent<ParticleSystem>()
            :
            this.dragEnhancedParticlesOwner.GetComponent<ParticleSystem>();

        if (ownerParticleSystem != null)
        {
            if (action == EAction.Play)
            {
                ownerParticleSystem.Play();
            }
            else
            {
                ownerParticleSystem.Stop();
            }
        }


        // The children of the same drag owner follow it.
        foreach (Transform child in (dragType == EDragType.Normal ? this.dragParticlesOwner : this.dragEnhancedParticlesOwner).transform)
        {
            ParticleSystem childParticleSys = child.gameObject.GetComponent<ParticleSystem>();

            if (childParticleSys != null)
            {
                if (action == EAction.Play)
                {
                    childParticleSys.Play();
                }
                else
                {
                    childParticleSys.Stop();
                }
            }
            else
            {
                // Children without a ParticleSystem only log a warning and are skipped. The
                // remaining children are still handled.
                Debug.LogWarning("No particle system in object to play");
            }
        }
    }

    public void HandleExplosionParticles(EAction action)
    {
        // Unlike the drag handler, this touches only the owner's children, never the owner itself.
        // Children without a ParticleSystem are skipped silently.
        foreach (Transform child in this.explosionParticlesOwner.transform)
        {
            ParticleSystem childParticleSys = child.gameObject.GetComponent<ParticleSystem>();

            if (childParticleSys != null)
            {
                if (action == EAction.Play)
                {
                    childParticleSys.Play();
                }
                else
                {
                    childParticleSys.Stop();
                }
            }
        }
    }

    public void SetDragParticlesDirection(EAction action, EDragType dragType)
    {
        // The parent is picked by drag type, just as the owner is in HandleDragParticles.
        GameObject parentToUse = dragType == EDragType.Normal ? this.dragParticlesParent : this.dragEnhancedParticlesParent;
        // Only Play changes the rotation. Stop leaves the parent as it is.
        if (action == EAction.Play)
        {
            // The code sets the world rotation outright rather than adding to it: East gives 180
            // degrees about this object's up axis and West gives 0. Any other xMovement value
            // leaves the rotation untouched.
            if (this._playerController.xMovement == XMovement.East)
            {
                parentToUse.transform.rotation = Quaternion.AngleAxis(180, this.transform.up);
            }
            else if (this._playerController.xMovement == XMovement.West)
            {
                parentToUse.transform.rotation = Quaternion.AngleAxis(0, this.transform.up);
            }
        }
    }
}
