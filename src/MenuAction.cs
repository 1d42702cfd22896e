/*
 * Base for menu buttons; menus call ExecuteAction on the selected one.
 */
using UnityEngine;

public abstract class MenuAction : MonoBehaviour {
	public bool enabled = true;
	public abstract void ExecuteAction();
}
