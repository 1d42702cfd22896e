/*
 * A menu object that hides itself on Awake and carries a depth value.
 */
using UnityEngine;

namespace ZalveLor
{
    public class NavigationMenuCtrl : BaseBehaviour
    {
        public int depth;
        
        private void Awake()
        {
            gameObject.SetActive(false);   
        }
    }
}
