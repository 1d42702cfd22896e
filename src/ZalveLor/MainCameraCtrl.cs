/*
 * Empty camera component whose only effect is requiring a PostProcessingBehaviour on its object.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace ZalveLor
{
	[RequireComponent(typeof(PostProcessingBehaviour))]
	public class MainCameraCtrl : MonoBehaviour
	{
	}
}
