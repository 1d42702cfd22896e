/*
 * Empty component whose only use is its type.
 */
using UnityEngine;

public class EvasionMultiplayerTextController : MonoBehaviour
{}
