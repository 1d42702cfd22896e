/*
 * Declares an empty BaseBehaviour component that UIManager uses as a slidable page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UIPageCtrl : BaseBehaviour
	{
	}
}
