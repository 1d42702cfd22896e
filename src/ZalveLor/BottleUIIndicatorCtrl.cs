/*
 * Swaps the required Image between the empty and full bottle sprites. Construct must run after
 * Awake, because it writes to the Image cached there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image))]
    public class BottleUIIndicatorCtrl : BaseBehaviour
    {
        
        public Sprite emptyImage;
        public Sprite fullImage;
        public bool isEmpty;

        Image _img;

        void Awake()
        {
            _img = GetComponent<Image>();
        }
        
        public void Construct(bool empty)
        {
            isEmpty = empty;
            _img.sprite = isEmpty ? emptyImage : fullImage;
        }
    }
}
