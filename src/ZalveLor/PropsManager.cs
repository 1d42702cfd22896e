/*
 * Collects every PropCtrl in the scene once in Awake and finds one by object name. SingleOrDefault
 * returns null when none matches and throws when two share a name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor {
    public class PropsManager : BaseBehaviour {
        public List<PropCtrl> AllProps { get; private set; }

        void Awake() {
            AllProps = FindObjectsOfType<PropCtrl>().ToList();
        }

        public PropCtrl GetPropByName(string propName) {
            return AllProps.SingleOrDefault(p => p.name == propName);
        }
    }
}
