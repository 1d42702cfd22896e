/*
 * Keeps the EventSystem from losing its selection by restoring the last selected object whenever
 * the selection becomes null.
 */
using UnityEngine.EventSystems;

namespace ZalveLor
{
	public class UIFocusCtrl : BaseBehaviour
	{
		private UnityEngine.GameObject _lastselect;
		
		void Start()
		{
			// Starts with a new empty GameObject as the fallback.
			_lastselect = new UnityEngine.GameObject();
		}
		void Update()
		{
			if (EventSystem.current.currentSelectedGameObject == null)
			{
				EventSystem.current.SetSelectedGameObject(_lastselect);
			}
			else
			{
				_lastselect = EventSystem.current.currentSelectedGameObject;
			}  
		}  
	}
}
