/*
 * Event data for a combo being performed: its name and display color.
 */
using UnityEngine;

public class PerformingComboEventArgs : System.EventArgs {
	public Color moveColor;
	
	public ZalveLor.ComboSequenceManager.ComboName comboName;
}
