/*
 * A button in a moves list. When selected, it measures its own position and height and reports
 * them, with its description and video, to its list controller. SetListCtrl must have been called
 * before the first selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class MovesMenuButtonCtrl : BaseBehaviour, ISelectHandler, IDeselectHandler
    {
        [TextArea]
        public string moveDescription;
        public UnityEngine.Video.VideoClip moveVideo;
        
        float _height;
        float _top;
        float _offset;

        MovesMenuListCtrl _movesMenuListCtrl;

        void Awake()
        {
        }

        public void SetListCtrl(MovesMenuListCtrl ctrl)
        {
            _movesMenuListCtrl = ctrl;
        }
        
        public void OnSelect(BaseEventData eventData)
        {
            RectTransform rectTransform = this.gameObject.transform as RectTransform;
            _top = Mathf.Abs(rectTransform.localPosition.y);
            _height = rectTransform.sizeDelta.y;
            // Distance from the list's top to the button's top edge, assuming a centred pivot. For
            // example, a local y of -250 and a height of 100 give a top of 250 and an offset of
            // 200.
            _offset = _top - _height / 2;
            // Only reacts when the event's selected object is this button itself.
            if (eventData.selectedObject == this.gameObject)
            {
                if (debug)
                {
                    Debug.Log(LogTag + "Top: " + _top + " Height: " + _height + " Offset: " + _offset);
                }
                _movesMenuListCtrl.OnButtonSelected(_offset, _height, moveDescription, moveVideo);
            }   
            
        }

        public void OnDeselect(BaseEventData eventData)
        {
            
        }
    }
}
