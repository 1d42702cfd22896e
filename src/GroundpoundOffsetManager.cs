/*
 * Looks up a character's groundpound offset in the assigned sheet, taking the first matching
 * entry, and logs an error and returns Vector3.zero when no entry matches.
 */
using System.Linq;
using UnityEngine;
using ZalveLor;

public class GroundpoundOffsetManager : BaseBehaviour {

	public GroundpoundOffsetsSheet offsetSheet;

	public Vector3 GetOffset( PlayerController.Character character ) {
		OffsetData offsetData = offsetSheet.offsets.FirstOrDefault( o => o.character == character );
		if( offsetData != null ) return offsetData.offset;
		Debug.LogError( LogTag + "Offset data for " + character + " could not be found, returning (0, 0, 0) instead." );
		return Vector3.zero;
	}
}
