/*
 * Builds the combo dot row on Start, first destroying any existing child objects when clearOnPlay
 * is set, then creating comboDotsCount copies of the dot prefab under this transform. Each dot
 * gets its index as its order, and the last one created is also kept as the super-rage dot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	public class UIComboDotsCtrl : MonoBehaviour
	{
		public PlayerController owner;
		public UIComboDotCtrl comboDotPrefab;
		public int comboDotsCount;
		public bool clearOnPlay;

		private int _currentDot;
		private readonly List<UIComboDotCtrl> _dots = new List<UIComboDotCtrl>();
		private UIComboDotCtrl _superRageDot;

		private void OnEnable()
		{
			owner.GetComponentInChildren<ComboController>();
		}

		private void Start()
		{
			if (clearOnPlay)
				ClearDots();

			AddComboDots();
		}

		private void ClearDots()
		{
			foreach (Transform dot in transform)
				Destroy(dot.gameObject);
		}

		private void AddComboDots()
		{
			for (var i = 0; i < comboDotsCount; i++)
			{
				var dot = Instantiate(comboDotPrefab.gameObject).GetComponent<UIComboDotCtrl>();
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position under the new parent.
				dot.transform.SetParent(transform, false);
				dot.order = i;
				_dots.Add(dot);
			}

			// Last() throws when comboDotsCount is zero or negative, because the list is then
			// empty.
			_superRageDot = _dots.Last();
		}
	}
}
