/*
 * Declares an empty behaviour with no members of its own.
 */
using UnityEngine;

namespace ZalveLor {
    public class QTEManager : BaseBehaviour {
    }
}
