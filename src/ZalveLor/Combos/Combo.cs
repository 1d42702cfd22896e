/*
 * Combo asset holding a name, ordered sections and the next awaited section index. Awake sets the
 * index to 1, so matching starts at section 1.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveLor.Combos
{
    [CreateAssetMenu(menuName = "ZalveLor/Combos/Combo", fileName = "NewCombo")]
    public class Combo : ScriptableObject
    {
        public string comboName;

        public ComboSection[] sections;
        
        public int currentSectionIndex;

        private void Awake()
        {
            currentSectionIndex = 1;
        }
    }
}
