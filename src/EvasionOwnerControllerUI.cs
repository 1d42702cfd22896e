/*
 * Plays the evasion feedback when the sibling EvasionOwnerController raises an evasion. It fires
 * the Play trigger on the streaks object's Animator. It then writes the sentence into the text
 * object and fires that object's Play trigger too. Each scene object is found by type and is
 * optional.
 */
using TMPro;
using ZalveLor;
using UnityEngine;
using Slate;

[RequireComponent(typeof(EvasionOwnerController))]
public class EvasionOwnerControllerUI : MonoBehaviour
{
	#region Public properties

	public GameObject popupPrefab;
	public Vector3 spawnOffset;

	#endregion

	#region Private properties

	private EvasionOwnerController _em;

	private EvasionStreeksController _streeks;
	private EvasionTextController _text;

	private StoryManager _storyManager;

	/// <summary>
	/// The trigger name is hashed once and shared by all instances.
	/// </summary>
	private static readonly int Play = Animator.StringToHash("Play");

	#endregion

	private void OnEnable()
	{
		_em = GetComponent<EvasionOwnerController>();

		_streeks = FindObjectOfType<EvasionStreeksController>();
		_text = FindObjectOfType<EvasionTextController>();
		_storyManager = FindObjectOfType<StoryManager>();

		_em.EvasionTriggered += OnEvasionTriggered;
	}

	private void OnDisable()
	{
		_em.EvasionTriggered -= OnEvasionTriggered;
	}

	private void OnEvasionTriggered(string stringSentence)
	{
		if (_streeks != null)
		{
			Animator streeksAnim = _streeks.GetComponent<Animator>();
			PlayAnimation(streeksAnim, PlayersManager.PlayMode.SinglePlayer);
		}

		if (_text != null)
		{
			Animator textAnim = _text.GetComponent<Animator>();
			// Passing true also searches inactive children, so the text can be set while it is
			// hidden.
			TextMeshProUGUI textMesh = _text.GetComponentInChildren<TextMeshProUGUI>(true);

			textMesh.text = stringSentence;

			PlayAnimation(textAnim, PlayersManager.PlayMode.SinglePlayer);
		}
	}

	private void PlayAnimation(Animator anim, PlayersManager.PlayMode usage)
	{
		anim.SetTrigger(Play);
	}
}
