/*
 * Asset listing helper bar items, each identified only by a string id, in array order.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(fileName = "HelperBarPreset", menuName = "ZalveLor/UI/Helper Bar Preset")]
	public class UIHelperBarPreset : ScriptableObject
	{
		[Serializable]
		public class UIHelperBarPresetItem
		{
			public string id;

		}

		public UIHelperBarPresetItem[] presetItems;
	}
}
