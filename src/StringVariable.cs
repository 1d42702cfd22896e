/*
 * Asset holding one text value, edited as a multi-line box in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ZalveLor/Variables/String", fileName = "NewStringVariable")]
public class StringVariable : ScriptableObject
{
    [TextArea(5, 100)]
    public string content;
}
