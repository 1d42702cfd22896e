/*
 * Ties a player's rage effects to its ComboController. On enable it looks up a ComboController and
 * FsmCtrl in its parents and a child named Light, switches that light off, and subscribes to the
 * rage-mode enabled and disabled events; on disable it unsubscribes. TriggerReaction builds a
 * block-breaking ReactionData with the given name and hands it to the first HitController under
 * the root.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Playables;

public class RageController : MonoBehaviour
{
	public GameObject rageBeginParticles;
	public GameObject rageEndParticles;
    public string rageBeginReaction = string.Empty;
    public string rageEndReaction = string.Empty;

	ComboController _comboController;
	PlayMakerFSM _lastFsm;
	ZalveLor.FsmCtrl _fsmCtrl;
	PlayMakerFSM _fsm;
	Light _rageLight;

	// Called on wake up scene
	void OnEnable()
	{
		_comboController = GetComponentInParent<ComboController>();
        if (_comboController == null)
        {
            Debug.Log("RageController.cs - Combo controller is null");
        }
		_fsmCtrl = GetComponentInParent<ZalveLor.FsmCtrl>();
		if (_fsmCtrl == null)
        {
            Debug.Log("RageController.cs - Fsm ctrl is null");
        }

		_rageLight = transform.Find("Light").gameObject.GetComponent<Light>();
		if (_rageLight == null)
        {
            Debug.Log("RageController.cs - Light not found");
        }
		_rageLight.enabled = false;
		
		_comboController.RageModeEnabled += OnRageModeEnabled;
		_comboController.RageModeDisabled += OnRageModeDisabled;
	}

	/// <summary>
	/// Removes the handlers from the controller found in OnEnable, so they are not left attached
	/// after the object is disabled.
	/// </summary>
	void OnDisable()
	{
		_comboController.RageModeEnabled -= OnRageModeEnabled;
		_comboController.RageModeDisabled -= OnRageModeDisabled;
	}

	void OnRageModeEnabled()
	{
	}

	void OnRageModeDisabled()
	{
	}

	private void TriggerReaction(string reactionName)
	{
        // An empty name means no reaction is set, which is the default for both reaction fields.
        if (reactionName == string.Empty)
        {
            return;
        }
		var hitController = transform.root.GetComponentInChildren<ZalveLor.HitController>();
		// Damage and knockback are zero, so the name chooses the reaction while the hit itself
		// carries no force.
		var reactionData = new ZalveLor.ReactionData
        {
            blockBreak = true,
            damage = 0,
            hitCollider = ZalveLor.HitCollider.Position.FrontLower,
            knockback = Vector3.zero,
            reactionName = reactionName
        };

		hitController.triggerReaction(reactionData, this.gameObject);
	}
}
