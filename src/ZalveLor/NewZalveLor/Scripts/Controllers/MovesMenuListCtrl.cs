/*
 * A scrollable list of move buttons. Awake collects the buttons and links each one back to this
 * list. When a button reports a selection, the list shifts its top offset so the button sits
 * inside the visible scroll area, then passes the move on to the menu controller. AfterSetActive
 * selects the first button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class MovesMenuListCtrl : BaseBehaviour
    {
        public enum ListType
        {
            Moves,
            Combos,
        }

        public ListType listType;
        
        List<MovesMenuButtonCtrl> _buttons;

        MovesMenuCtrl _movesMenuCtrl;
        ScrollRect _scrollRect;

        void Awake()
        {
            _buttons = gameObject.GetComponentsInChildren<MovesMenuButtonCtrl>().ToList();
            _buttons.ForEach(button => button.SetListCtrl(this));
            _scrollRect = gameObject.GetComponentInParent<ScrollRect>();
        }

        public void SetMenuCtrl(MovesMenuCtrl menuCtrl)
        {
            _movesMenuCtrl = menuCtrl;
        }
        
        public void OnButtonSelected(float offsetOfSelected, float buttonHeight, string moveDescription, VideoClip moveVideo)
        {
            
            RectTransform listTransform = transform as RectTransform;
            RectTransform scrollTransform = _scrollRect.transform as RectTransform;
            float visibleScrollHeight = scrollTransform.rect.height;
            // The list's current top offset sets the visible window. A button fits when its offset
            // is between that value and that value plus the visible height minus the button
            // height.
            float minOffset = listTransform.offsetMax.y;
            float downLimit = minOffset;
            float topLimit = minOffset + visibleScrollHeight - buttonHeight;
            
            // A button above the window is aligned to its top. For example, with a window starting
            // at 50 and a button offset of 20, the top offset becomes 20.
            if (offsetOfSelected < downLimit) 
            {
                listTransform.offsetMax = new Vector2(listTransform.offsetMax.x, offsetOfSelected); 
            }
            if (offsetOfSelected > topLimit)
            {
                // A button below the window is aligned to its bottom. For example, with a visible
                // height of 400, a button height of 100 and an offset of 350 past a limit of 300,
                // the top offset becomes 350 - 400 + 100 = 50.
                float offsetDifference = offsetOfSelected - visibleScrollHeight + buttonHeight;
                listTransform.offsetMax = new Vector2(listTransform.offsetMax.x, offsetDifference);
            }
            _movesMenuCtrl.SetMove(moveDescription, moveVideo);
        }

        public void AfterSetActive()
        {
            // First() throws if the list has no buttons.
            EventSystem.current.SetSelectedGameObject(_buttons.First().gameObject);
        }
    }
}
