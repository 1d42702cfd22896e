// Stand-in for UnityEngine.Animator and its state info (Unity engine): no clips are played; parameters and the current state are kept.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        AnimatorStateInfo state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // CRC-32 of the UTF-8 name, the same number for the same name every time.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        // Without a state machine nothing consumes a trigger: it stays set until reset.
        public void SetTrigger(int id)
        {
            bools[id] = true;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            bools[id] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            bool value;
            return bools.TryGetValue(id, out value) && value;
        }

        // A plain state name is taken to be on the base layer; layer and normalizedTime are not tracked.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            state.shortNameHash = StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName);
            state.fullPathHash = StringToHash(dot >= 0 ? stateName : "Base Layer." + stateName);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state.shortNameHash = stateNameHash;
            state.fullPathHash = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return state;
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float length { get; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
