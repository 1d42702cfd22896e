/*
 * Collects static helpers used across the game: scene scans that find player characters and pick
 * the nearest, facing and relative-position tests, renderer and UI visibility toggles, NavMesh
 * path lengths, coroutine chaining, save-key builders and small numeric remaps. The helpers keep
 * no state between calls and act directly on the Unity objects they are given, and the character
 * lookups run FindObjectsOfType on every call. Save keys are built from the active scene name or
 * from a Base64 form of an object name, so identical names give identical keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.Timeline;
using ZalveLor;
using ZalveLor.SaveGame;
using UnityEngine.Rendering;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The class with all utilities methods for other scripts
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Matches Unity's default fixed timestep of 0.02 seconds, which is 50 physics steps per
    /// second.
    /// </summary>
    public const float DEFAULT_FIXED_DELTA_TIME = 0.02f;

    private static IEnumerator InstantiateDelayed(float delay) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Generic clubbing function
    /// </summary>
    /// <param name="targetPlayer"></param>
    /// <returns></returns>
    public static bool EnemyCanBeClubbed(PlayerController targetPlayer)
    {
        // Only these two character kinds count as clubbable, and every other character returns
        // false.
        return targetPlayer.character == PlayerController.Character.SheepNew || 
               targetPlayer.character == PlayerController.Character.Rat;
    }

    public static void InstantiatePrefab(GameObject prefab, GameObject spawnTarget, bool keepFacing, Vector3 position, Vector3 scale, float delay)
    {
    }

    public static void EnablePlayersInput(PlayerController[] players, bool enable)
    {
        foreach (var player in players)
        {
            player.inputCtrl.enabled = enable;
        }
    }

    public static void ResetPlayersFSM(PlayerController[] players)
    {
        foreach (var player in players)
        {
            // Sends the same RESET event to each action state machine, and each FSM's own
            // transitions decide what it does.
            player.actionsFsm.Fsm.Event("RESET");
        }
    }

    public static void ResetEnemiesFSM(PlayerController[] enemies)
    {
        foreach (var enemy in enemies)
        {
            enemy.actionsFsm.Fsm.Event("RESET");
        }
    }

    public static void ActivateHitController(PlayerController player, bool active)
    {
        if (player == null)
        {
            return;
        }

        // The player must carry a HitController on itself or on a child, and only the first one
        // found is toggled.
        var hitController = player.GetComponentInChildren<HitController>();
        hitController.enabled = active;
    }

    public static void SetPlayerVisible(PlayerController player, bool visible)
    {
        if (player == null)
        {
            return;
        }

        // GetComponentsInChildren skips inactive children by default, so renderers under disabled
        // objects keep their current state.
        Renderer[] renderers = player.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = visible;
        }
    }

    public static void SetGameObjectVisible(GameObject go, bool visible)
    {
        if (go == null)
        {
            return;
        }

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = visible;
        }
    }

    /// <summary>
    /// Generates a string of the specified size
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static string GenerateRandomString(int size)
    {
        string builder = string.Empty;
        System.Random random = new System.Random();

        for (int i = 0; i < size; ++i)
        {
            // Letters are lowercase a to z only, because Next(0, 26) excludes 26. For example,
            // index 2 gives 'c', and a size of 0 returns an empty string.
            int letterIndex = random.Next(0, 26);
            char randomChar = (char)('a' + letterIndex);
            builder += randomChar;
        }

        return builder;
    }

    /// <summary>
    /// Returns the current game time
    /// </summary>
    /// <returns>Time.time</returns>
    public static float GetCurrentGameTime()
    {
        return Time.time;
    }

    /// <summary>
    /// Returns floating seconds value since "since" variable
    /// </summary>
    /// <returns></returns>
    public static float GetElapsedTimeSince(float since)
    {
        // since should be an earlier Time.time reading: since 5 at Time.time 7.5 gives 2.5.
        return Time.time - since;
    }

    public static PlayableCharacterCtrl[] GetAllPlayableCharacters()
    {
        return UnityEngine.Object.FindObjectsOfType<PlayableCharacterCtrl>();
    }

    public static PlayerController GetPlayableCharacterByIndex(int index)
    {
        // SingleOrDefault gives null when no character has this id, and it throws
        // InvalidOperationException when two or more share the id.
        PlayableCharacterCtrl playable = UnityEngine.Object.FindObjectsOfType<PlayableCharacterCtrl>().SingleOrDefault(c => c.id == index);
        if (playable == null)
        {
            Debug.LogError("Cannot get playable character with index " + index);
            return null;
        }

        // GetComponentInParent checks the playable's own object first and then walks up through
        // its parents.
        var controller = playable.GetComponentInParent<PlayerController>();
        if (controller == null)
        {
            throw new Exception("Playable character does not have a PlayerController attached");
        }

        return controller;
    }

    public static PlayerController[] GetCameraFollowablePlayers()
    {
        // Unlike GetPlayableCharacterByIndex, this looks for PlayerController on the playable's
        // own object only. The activeSelf test ignores whether a parent is inactive.
        return (from playable in GetAllPlayableCharacters()
                select playable.GetComponent<PlayerController>()
               into player
                where player != null
                where player.gameObject.activeSelf
                where !player.dead
                select player).ToArray();
    }

    public static bool IsOnTheRightOf(this Transform owner, Transform other)
    {
        // The comparisons are strict, so two transforms with equal x are neither right nor left of
        // each other. The same holds for y in IsAbove and IsBelow.
        return owner.position.x > other.position.x;
    }

    public static bool IsOnTheLeftOf(this Transform owner, Transform other)
    {
        return owner.position.x < other.position.x;
    }

    public static bool IsAbove(this Transform owner, Transform other)
    {
        return owner.position.y > other.position.y;
    }

    public static bool IsBelow(this Transform owner, Transform other)
    {
        return owner.position.y < other.position.y;
    }

    /// <summary>
    /// Like GetComponent, but throws when the object has no such component.
    /// </summary>
    public static T GetRequiredComponent<T>(this GameObject owner) where T : Component
    {
        var component = owner.GetComponent<T>();
        if (component == null)
        {
            throw new InvalidOperationException(owner.name + " has no " + typeof(T).Name);
        }
        return component;
    }

    public static T GetRequiredComponentInChildren<T>(this GameObject owner) where T : Component
    {
        var component = owner.GetComponentInChildren<T>();
        if (component == null)
        {
            throw new InvalidOperationException(owner.name + " has no " + typeof(T).Name + " in its children");
        }
        return component;
    }

    /// <summary>
    /// The NavMesh path from this transform's position to the other's.
    /// </summary>
    public static NavMeshPath PathTo(this Transform owner, Transform other)
    {
        var path = new NavMeshPath();
        // The bool that CalculatePath returns is not kept, but path.status still tells complete,
        // partial and invalid results apart.
        NavMesh.CalculatePath(owner.position, other.position, NavMesh.AllAreas, path);
        return path;
    }

    /// <summary>
    /// The length of the NavMesh path to the other transform: the sum of its corner-to-corner
    /// segments, 0 when there is no path.
    /// </summary>
    public static float NavDistanceTo(this Transform owner, Transform other)
    {
        var corners = owner.PathTo(other).corners;
        var distance = 0f;
        // The loop starts at 1 so that each corner pairs with the one before it. Corners (0,0,0),
        // (3,0,0) and (3,0,4) sum to 3 + 4 = 7, and fewer than two corners leave 0.
        for (var i = 1; i < corners.Length; i++)
        {
            distance += Vector3.Distance(corners[i - 1], corners[i]);
        }
        return distance;
    }

    public static PlayerController GetClosestCharacter(GameObject owner, PlayerController.Character character)
    {
        var players = UnityEngine.Object.FindObjectsOfType<PlayerController>().Where(p => p.character == character);
        var orderedPlayers = players
            .OrderBy(go => (owner.transform.position - go.transform.position).sqrMagnitude).ToList();
        return orderedPlayers.Count > 0 ? orderedPlayers.First() : null;
    }

    public static string GetSongTimestampSaveId()
    {
        // Gives one key per scene; for example, a scene named Forest gives SongTime_Forest.
        return string.Format("SongTime_{0}", SceneManager.GetActiveScene().name);
    }

    public static float ConvertBase10ToDecibels(float value)
    {
        // the logarithm of 0 is not finite
        var val = value == 0 ? 0.001f : value / 10; 
        // The input is divided by 10 before the log. An input of 10 gives 20 * log10(1) = 0 dB, 1
        // gives -20 dB, and 0 is replaced by 0.001 for -60 dB.
        return 20 * Mathf.Log10(val);
    }

    public static Vector3 GetCenterPoint(GameObject[] objects)
    {
        if (objects.Length == 0)
        {
            return Vector3.zero;
        }
        if (objects.Length == 1)
        {
            return objects.First().transform.position;
        }
        // Returns the centre of the axis-aligned box around all positions, not their average: x
        // values 0, 1 and 10 give 5 rather than about 3.67. Seeding the box at the first position
        // with zero size keeps the world origin out of it.
        var bounds = new Bounds(objects.First().transform.position, Vector3.zero);
        foreach (var obj in objects)
        {
            bounds.Encapsulate(obj.transform.position);
        }
        return bounds.center;
    }

    public static void EnableRenderers(GameObject target, bool enable)
    {
        foreach (Transform childObj in target.transform)
        {
            // Only direct children are visited, not target itself or deeper descendants, and every
            // direct child is expected to carry a Renderer.
            var renderer = childObj.GetComponent<Renderer>();
            renderer.enabled = enable;
        }
    }

    public static void EnableSpriteRenderers(GameObject target, bool enable)
    {
        foreach (Transform childObj in target.transform)
        {
            // Follows the same direct-children rule as EnableRenderers, with a SpriteRenderer
            // required on each child.
            var renderer = childObj.GetComponent<SpriteRenderer>();
            renderer.enabled = enable;
        }
    }

    public static void EnableTextAndImages(GameObject target, bool enable)
    {
        foreach (Transform childObj in target.transform)
        {
            var text = childObj.GetComponent<TextMeshProUGUI>();
            var image = childObj.GetComponent<Image>();
            // Here a child missing either component is skipped, so children with only text, only
            // an image or neither are all handled.
            if (text != null)
            {
                text.enabled = enable;
            }
            if (image != null)
            {
                image.enabled = enable;
            }
        }
    }

    public static Transform GetClosestObject(Transform owner, Transform[] choices)
    {
        // OrderBy is stable, so tied distances keep array order, and an empty array returns null.
        return choices.OrderBy(t => (t.position - owner.position).sqrMagnitude).FirstOrDefault();
    }

    public static GameObject GetClosestObject(GameObject owner, GameObject[] choices)
    {
        return choices.OrderBy(t => (t.transform.position - owner.transform.position).sqrMagnitude).FirstOrDefault();
    }

    public static void SetFacingRelative(PlayerController who, PlayerController toWhom, bool sameFacing)
    {
        // With sameFacing false, who ends up facing the opposite way to toWhom.
        who.facingRight = sameFacing ? toWhom.facingRight : !toWhom.facingRight;
    }

    public static void FacePlayer(EntityCtrl who, EntityCtrl towardsWhom)
    {
        var xDiff = towardsWhom.transform.position.x - who.transform.position.x;
        // Equal x gives an xDiff of 0, which sets who facing left.
        who.facingRight = xDiff > 0;
    }

    public static void FacePlayer(PlayerController who, PlayerController towardsWhom)
    {
        var xDiff = towardsWhom.transform.position.x - who.transform.position.x;
        who.facingRight = xDiff > 0;
    }

    public static void FaceGameObject(PlayerController who, GameObject towardsWhom)
    {
        var xDiff = towardsWhom.transform.position.x - who.transform.position.x;
        who.facingRight = xDiff > 0;
    }

    public static bool IsValid(this string value)
    {
        // Whitespace-only text such as two spaces counts as invalid, because it is trimmed before
        // the emptiness test.
        return !string.IsNullOrEmpty(value.Trim());
    }

    public static IEnumerator ExecuteSequence(params IEnumerator[] sequence)
    {
        foreach (var ienum in sequence)
        {
            // Each enumerator is drained fully before the next one starts. Every value it yields,
            // such as a WaitForSeconds, is passed out to the running coroutine, so the waits
            // inside each step still apply.
            while (ienum.MoveNext())
            {
                yield return ienum.Current;
            }
        }
    }

    public static IEnumerator ExecuteCutsceneSequence(params CutsceneCtrl[] sequence)
    {
        foreach (var cutscene in sequence)
        {
            // DoPlay is only called once the previous cutscene's enumerator has finished, because
            // this method is itself an iterator and runs lazily.
            var handle = cutscene.DoPlay();
            while (handle.MoveNext())
            {
                yield return handle.Current;
            }
        }
    }

    public static bool IsFirstRun()
    {
        // A missing flag loads as false, so a fresh save reports a first run.
        var value = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Already_Played_Game, false);
        return !value;
    }

    public static bool IsFirstLevel()
    {
        var currentLevelName = SceneManager.GetActiveScene().name;
        return currentLevelName == "TrainCrash_Game";
    }

    public static float Approach(float val, float target, float maxMove)
    {
        // Moves val toward target by at most maxMove without overshooting. With val 10, target 4
        // and maxMove 3 it gives 7, then 4 on the next call; with val 2 it gives min(5, 4) = 4.
        return val > target ?
            Mathf.Max(val - maxMove, target) :
            Mathf.Min(val + maxMove, target);
    }

    public static void ApplyConstantForce(this Rigidbody rb, Vector3 force, Vector3 multiplier)
    {
        var actualForce = Vector3Ext.Mul(force, multiplier);
        // ForceMode.Acceleration ignores the body's mass, so bodies of any mass gain the same
        // acceleration from the same force.
        rb.AddForce(actualForce, ForceMode.Acceleration);
    }

    /// <summary>
    /// Returns the distance between this and the ground
    /// layer ray cast, otherwise returns null.
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float? GetDistanceFromGround(this GameObject target)
    {
        // The ray points along the object's own down axis, not world down, and it has no length
        // limit.
        RaycastHit[] hits = Physics.RaycastAll(target.transform.position, target.transform.TransformDirection(Vector3.down), Mathf.Infinity);
        foreach (var hit in hits)
        {
            // RaycastAll does not sort hits by distance, so the first Ground-tagged hit in the
            // array decides the result. A null result means no Ground collider was hit.
            if (hit.collider.gameObject.CompareTag(Tags.Ground))
            {
                return hit.distance;
            }
        }

        return null;
    }

    public static bool FacingAndInputCoincide(PlayerController player, float hInput, out InputFacingCompareResult result)
    {
        if (hInput == 0)
        {
            result = InputFacingCompareResult.Undefined;
            return false;
        }

        // Only the sign of hInput matters: facing right with an hInput of -0.5 gives
        // FacingDirectionDoesNotMatchInput and false.
        var fr = (player.facingRight && hInput > 0);
        var fl = (!player.facingRight && hInput < 0);

        var canCompare = fr || fl;

        result = canCompare ? InputFacingCompareResult.FacingDirectionMatchesInput : InputFacingCompareResult.FacingDirectionDoesNotMatchInput;
        return fr || fl;
    }

    public static class Conditions
    {
        public static bool Verified(IEnumerable<ZalveLor.Conditions.SensePlayerCondition> conditions, PlayerController currPlayer, PlayerController otherPlayer)
        {
            // All returns true for an empty collection, so a list with no conditions counts as
            // verified.
            return conditions.All(c => c.Check(currPlayer, otherPlayer));
        }

        public static bool Verified(IEnumerable<ZalveLor.Conditions.GameObjectCondition> conditions, GameObject currObject, GameObject otherObject)
        {
            return conditions.All(c => c.Check(currObject, otherObject));
        }

        public static bool Verified(IEnumerable<ZalveLor.Conditions.Generic.GenericCondition> conditions)
        {
            return conditions.All(c => c.Check());
        }
    }

    public static class Actions
    {
        public static void SetVelocity(Rigidbody rb, Vector3 targetVelocity)
        {
            rb.velocity = targetVelocity;
        }

    }

    public static class Encoding
    {
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            // Throws FormatException when the input is not valid Base64.
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }

    public static class SaveGame
    {
        public static string GetBase64PickupIdentifier(string objName)
        {
            // Encoding the name keeps arbitrary characters out of the key; for example, Coin
            // becomes Pickups/Q29pbg==. Objects with the same name share a key and therefore share
            // saved state.
            return string.Format("Pickups/{0}", Utilities.Encoding.Base64Encode(objName));
        }

        public static string GetBase64DestroyableIdentifier(string objName)
        {
            return string.Format("Destroyable/{0}", Utilities.Encoding.Base64Encode(objName));
        }
    }

    public static class Math
    {
        [Flags]
        public enum EBoundInclusion : int
        {
            IncludeUpperBound = (1 << 0),
            IncludeLowerBound = (1 << 1),
        }

        /// <summary>
        /// upperBound comes before lowerBound in the parameter list.
        /// </summary>
        public static bool IsBetweenBounds<T>(T value, T upperBound, T lowerBound, EBoundInclusion boundInclusion) where T : System.IComparable<T>
        {
            // Both flags give [lower, upper], IncludeUpperBound alone gives (lower, upper], and
            // IncludeLowerBound alone gives [lower, upper). No flags return false for every value.
            // Value 5 with lower 5, upper 10 and only the upper flag is false.
            if ((boundInclusion & EBoundInclusion.IncludeUpperBound) == EBoundInclusion.IncludeUpperBound && (boundInclusion & EBoundInclusion.IncludeLowerBound) == EBoundInclusion.IncludeLowerBound)
                return value.CompareTo(lowerBound) >= 0 && value.CompareTo(upperBound) <= 0;
            else if ((boundInclusion & EBoundInclusion.IncludeUpperBound) == EBoundInclusion.IncludeUpperBound)
                return value.CompareTo(lowerBound) > 0 && value.CompareTo(upperBound) <= 0;
            else if ((boundInclusion & EBoundInclusion.IncludeLowerBound) == EBoundInclusion.IncludeLowerBound)
                return value.CompareTo(lowerBound) >= 0 && value.CompareTo(upperBound) < 0;

            return false;
        }

        public static float GetOppositeAngle(float angle)
        {
            // Uses the absolute value, so 90 and -90 both give 270.
            return 360 - Mathf.Abs(angle);
        }

        public static float Normalize01(float current, float max)
        {
            // Returns current * max; for example, 0.25 with a max of 200 gives 50.
            return (current / 1) * max;
        }

        public static float Normalize(float current, float oldMin, float oldMax, float newMin, float newMax)
        {
            // A linear remap: 5 in the range 0..10 mapped to 100..200 gives 150. oldMin equal to
            // oldMax divides by zero.
            return ((current - oldMin) / (oldMax - oldMin)) * (newMax - newMin) + newMin;
        }

        public static Vector3 GetDirection3ToCharacter(GameObject owner, PlayerController.Character target, Vector3 distanceMargin)
        {
            // A character of the requested kind must exist, because the result is dereferenced
            // here without a null check.
            var targetCharPos = Utilities.GetClosestCharacter(owner, target).transform.position;
            var targetPos = targetCharPos;
            var ownerPos = owner.transform.position;
            var dir = targetPos - ownerPos;
            float x = (Mathf.Abs(dir.x) > distanceMargin.x) ? dir.x : 0;
            // Components inside the margin become 0, and distanceMargin.y serves as the margin for
            // z.
            float z = (Mathf.Abs(dir.z) > distanceMargin.y) ? dir.z : 0;

            var absX = Mathf.Abs(x);
            var absZ = Mathf.Abs(z);
            // Scales the vector so that the larger absolute component becomes 1, which is not unit
            // length. A dir of (4, y, 2) with margin (1, 1) gives (1, 0, 0.5).
            var multiplier = absX > absZ ? 1/absX : 1/absZ;

            // When both components were zeroed, 1/0 is infinity; replacing it with 1 returns the
            // zero vector.
            multiplier = float.IsInfinity(multiplier) ? 1f : multiplier;

            return multiplier * new Vector3(x, 0, z);
        }
    }

    /// <summary>
    /// Helper functions to work with Unity objects
    /// </summary>
    public static class Object
    {
        public static bool Upwards(Transform owner, Transform other)
        {
            // Up and down here compare z, not y, unlike IsAbove and IsBelow.
            return owner.position.z > other.position.z;
        }

        public static bool Downwards(Transform owner, Transform other)
        {
            return owner.position.z < other.position.z;
        }

        public static bool OnTheRight(Transform owner, Transform other)
        {
            return owner.position.x > other.position.x;
        }

        public static bool SamePosition(Transform owner, Transform other)
        {
            // Compares x only, and exactly; y and z are ignored.
            return owner.position.x == other.position.x;
        }

        public static bool OnTheLeft(Transform owner, Transform other)
        {
            return owner.position.x < other.position.x;
        }

        public static bool InFrontOf(PlayerController owner, Transform other)
        {
            return owner.facingRight ? 
                OnTheRight(owner.transform, other) : 
                OnTheLeft(owner.transform, other);
        }

        public static bool OnTheBackOf(PlayerController owner, Transform other)
        {
            return owner.facingRight ?
                OnTheLeft(owner.transform, other) :
                OnTheRight(owner.transform, other);
        }

        public static void SetRigidbodyConstraints(GameObject go, RigidbodyConstraints constraints, bool failSilently = false)
        {
            if (go == null)
                return;
            // A null go always returns quietly, while a missing Rigidbody throws unless
            // failSilently is set.
            if (go.GetComponent<Rigidbody>() == null && !failSilently)
                throw new NullReferenceException();
            if (go.GetComponent<Rigidbody>() == null)
                return;
            // Replaces the whole constraint mask rather than adding to it.
            go.GetComponent<Rigidbody>().constraints = constraints;
        }
    }

    public static class PlayerIndexes
    {
        /// <summary>
        /// This field is never assigned, so it holds int's default of 0.
        /// </summary>
        public static readonly int PlayerOne;
        public static readonly int PlayerTwo = 1;
    }

    [Serializable]
    public class Character
    {
        [Serializable]
        public struct AxisChoice
        {
            public bool X, Y, Z;
        }

        public static bool IsBarrel(GameObject go)
        {
            if (go == null)
                return false;
            return go.GetComponent<BarrelProperties>() != null;
        }

        public static bool IsPlayer(GameObject go)
        {
            if (go == null)
                return false;
            return go.GetComponent<PlayerController>() != null;
        }

        public static void SnapToObject(GameObject me, GameObject snapToMe, Vector3 offset, AxisChoice axisChoice)
        {
            // snapToMe is the object that moves. Chosen axes take me's coordinate plus offset, and
            // the other axes keep snapToMe's own values. With only X chosen, me at x 2 and an
            // offset.x of 1, snapToMe moves to x 3.
            snapToMe.transform.position = new Vector3(
                axisChoice.X ? me.transform.position.x + offset.x : snapToMe.transform.position.x,
                axisChoice.Y ? me.transform.position.y + offset.y : snapToMe.transform.position.y,
                axisChoice.Z ? me.transform.position.z + offset.z : snapToMe.transform.position.z
            );
        }
    }
}
