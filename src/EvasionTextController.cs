/*
 * Empty marker that EvasionOwnerControllerUI finds by type for text.
 */
using UnityEngine;

public class EvasionTextController : MonoBehaviour
{}
