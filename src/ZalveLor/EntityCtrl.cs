/*
 * Facing is stored in the sign of the local X scale, and a positive value means right. Setting it
 * keeps the magnitude and changes only the sign, and a scale of exactly 0 reads as left.
 */
using ZalveLor;
using UnityEngine;

namespace ZalveLor {
    public class EntityCtrl : BaseBehaviour {
        public bool facingRight {
            get { return (transform.localScale.x > 0f); }
            set {
                Vector3 scale = transform.localScale;
                float scaleX = Mathf.Abs(scale.x);
                scale.x = (value) ? scaleX : -scaleX;
                transform.localScale = scale;
            }
        }
    }
}
