/*
 * Asset that holds per-character Vector3 offsets; each OffsetData pairs one PlayerController
 * character with its offset.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "ZalveLor/Sheets/Groundpound Offsets Sheet", fileName = "GroundPoundOffsetsSheet")]
public class GroundpoundOffsetsSheet : ScriptableObject
{
	public OffsetData[] offsets;
}

[Serializable]
public class OffsetData
{
	public PlayerController.Character character;
	public Vector3 offset;
}
