/*
 * Editor asset holding a list of attack status names for evasion conditions.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "AttackStatusesSet", menuName = "ZalveLor/Conditions/Evasion/Attack Statuses", order = 0)]
    public class AttackStatusesSet : ScriptableObject
    {
        public string[] names;
    }
}
