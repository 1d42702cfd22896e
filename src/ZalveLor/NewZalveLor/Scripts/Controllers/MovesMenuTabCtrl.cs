/*
 * A tab that, on pointer down, asks the enclosing MovesMenuCtrl to switch to its list type. It
 * shows or hides its highlight image when the menu tells it to.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class MovesMenuTabCtrl : BaseBehaviour, IPointerDownHandler
    {
        public MovesMenuListCtrl.ListType listType;
        public Image highlightImage;
    
        MovesMenuCtrl _movesMenuCtrl;

        public void Awake()
        {
            // The menu controller is taken from the parents, so a tab only works when it is placed
            // under a MovesMenuCtrl.
            _movesMenuCtrl = gameObject.GetComponentInParent<MovesMenuCtrl>();
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            _movesMenuCtrl.OnTabClicked(listType);
        }

        public void SetHighlight(bool value)
        {
            highlightImage.gameObject.SetActive(value);
        }
    }
}
