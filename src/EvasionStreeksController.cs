/*
 * Empty marker that EvasionOwnerControllerUI finds by type to animate.
 */
using UnityEngine;

public class EvasionStreeksController : MonoBehaviour
{}
