/*
 * Static helpers over BayatGames SaveGamePro that store and read values under keys built as slot
 * name + identifier + ".save". An empty slot name selects defaultSlotName. Saving a bool through
 * the enum overload raises BooleanIdSaved first.
 */
using UnityEngine;
using System;

namespace ZalveLor.SaveGame
{
	public class BoolIdSavedEventArgs : EventArgs
	{
		public SaveGameIdentifier id;
	}

	public class SaveGameManager : BaseBehaviour
	{		
		/// <summary>
		/// A public static value: changing it moves every default-slot key, for saves and loads
		/// alike.
		/// </summary>
		public static string defaultSlotName = "Default/";

		public static event Action<BoolIdSavedEventArgs> BooleanIdSaved;

		public static void SaveStringIdentifier<T>(string id, T value, string slotName = "")
		{
			BayatGames.SaveGamePro.SaveGame.Save(GetStringIdentifier(id, slotName), value);
		}

		public static void SaveIdentifier<T>(SaveGameIdentifier id, T value, string slotName = "")
		{			
			// Only the enum overload raises this, and it does so before the value is written, so a
			// handler that loads the same key reads the earlier value.
			if(value is bool && BooleanIdSaved != null)
			{
				BooleanIdSaved.Invoke(new BoolIdSavedEventArgs{ id = id });
			}

			BayatGames.SaveGamePro.SaveGame.Save(GetStringIdentifier(id, slotName), value);
		}

		public static T LoadStringIdentifier<T>(string id, T defaultValue, string slotName = "")
		{
			return BayatGames.SaveGamePro.SaveGame.Load<T>(GetStringIdentifier(id, slotName), defaultValue);
		}

		public static T LoadIdentifier<T>(SaveGameIdentifier id, T defaultValue, string slotName = "")
		{
			return BayatGames.SaveGamePro.SaveGame.Load<T>(GetStringIdentifier(id, slotName), defaultValue);
		}

		public static void LoadIdentifierInto(SaveGameIdentifier id, object value, string slotName = "")
		{
			BayatGames.SaveGamePro.SaveGame.LoadInto(GetStringIdentifier(id, slotName), value);
		}

		public static bool ExistsIdentifier(SaveGameIdentifier id, string slotName = "")
		{
			return BayatGames.SaveGamePro.SaveGame.Exists(GetStringIdentifier(id, slotName));
		}

		public static string GetStringIdentifier(string id, string slotName = "") // if blank slot, use the default one
		{
			// Example: id "Foo" with no slot gives "Default/Foo.save". A null slot is not equal to
			// string.Empty, and concatenating null adds nothing, so it gives "Foo.save".
			return (slotName == string.Empty ? defaultSlotName : slotName) + id + ".save";
		}		

		public static string GetStringIdentifier(SaveGameIdentifier id, string slotName = "") // if blank slot, use the default one
		{
			// The enum is concatenated by its name, so SaveGameIdentifier.LR_Arena_Done becomes
			// "Default/LR_Arena_Done.save".
			return (slotName == string.Empty ? defaultSlotName : slotName) + id + ".save";
		}
	}
}
