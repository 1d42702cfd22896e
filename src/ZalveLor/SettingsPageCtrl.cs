/*
 * A settings-page behaviour that declares no fields or methods of its own.
 */
using UnityEngine;
using Rewired;

namespace ZalveLor
{
	public class SettingsPageCtrl : BaseBehaviour
	{
	}
}
