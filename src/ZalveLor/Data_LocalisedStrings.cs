/*
 * Asset table of localised strings, where each entry pairs an id with an array of language and
 * text pairs. Nothing here enforces unique ids or one value per language.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(fileName = "Data_LocalisedStrings", menuName = "ZalveLor/Database/Tables/Localised Strings")]
	public class Data_LocalisedStrings : ScriptableObject
	{
		[Serializable]
		public class Model_LocalisedString
		{
			public string id;
			public StringLanguagePair[] pairs;
		}

		[Serializable]
		public class StringLanguagePair
		{
			public Language language;
			public string value;
		}

		public Model_LocalisedString[] pairs;
	}
}
