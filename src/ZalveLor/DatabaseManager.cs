using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Database manager class script. Used to hold references to the static database tables.
	/// </summary>
	public class DatabaseManager : BaseBehaviour
	{
		/// <summary>
		/// The Input action icons table asset.
		/// </summary>
		[Header("Tables")]
		public Data_InputActionIcons inputActionIconsTable;
		
		/// <summary>
		/// The Localised strings table asset.
		/// </summary>
		public Data_LocalisedStrings localisedStringsTable;
	}
}
