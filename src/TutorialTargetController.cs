/*
 * Component holding only a sortId integer, with no behaviour of its own.
 */
using UnityEngine;

public class TutorialTargetController : MonoBehaviour
{
    public int sortId;
}
