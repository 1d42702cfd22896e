/*
 * Declares an empty component with no fields or behaviour.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor
{
    public class TrainingAreaManager : MonoBehaviour
    {

	}
}
