/*
 * Plays or stops ParticleSystem components on a GameObject and its descendants, and works on a new
 * instance when isPrefab is set. ManageParticleSystem handles the root itself, then calls the
 * recursive ExploreLevel hierarchyDepth times on that root, and each call walks every descendant.
 * Objects without a ParticleSystem are only reported through LogMissingPS, and only when verbose
 * is true.
 */
using UnityEngine;

public class NPSManager {
    public enum EAction {
        Play, Stop
    }

    public static void ManageParticleSystem(GameObject targetObject, int hierarchyDepth, EAction action, bool considerParent = true, bool isPrefab = true, bool verbose = true) {
        // With isPrefab true the given object is left untouched, and the new copy is not returned
        // to the caller.
        GameObject target = isPrefab ? GameObject.Instantiate(targetObject) : targetObject;

        if (considerParent) {
            var parentPs = target.GetComponent<ParticleSystem>();
            if (parentPs == null) {
                LogMissingPS(0, target, verbose);
            } else {
                if (action == EAction.Play) {
                    parentPs.Play();
                } else {
                    parentPs.Stop();
                }
            }
        }
        var topLevelGameObj = target;
        for (int curDepth = 0; curDepth < hierarchyDepth; curDepth++) {
            ExploreLevel(ref topLevelGameObj, curDepth, action, verbose);
        }
}

    static void ExploreLevel(ref GameObject currentTop, int currentDepth, EAction action, bool verbose) {
        foreach (Transform childG in currentTop.transform) {
            var gameObj = childG.gameObject;
            var ps = gameObj.GetComponent<ParticleSystem>();
            if (ps == null) {
                LogMissingPS(currentDepth + 1, childG.gameObject, verbose);
            } else {
                if (action == EAction.Play) {
                    ps.Play();
                } else {
                    ps.Stop();
                }
            }
            // currentDepth is passed on unchanged, so every descendant visited in one pass logs
            // the same depth.
            ExploreLevel(ref gameObj, currentDepth, action, verbose);
        }
    }

    static void LogMissingPS(int depth, GameObject target, bool verbose) {
        if (verbose) {
            Debug.Log("No particle system found at depth "+depth+" in object "+target.name+ ": NPSManager.cs");
        }
    }
}
