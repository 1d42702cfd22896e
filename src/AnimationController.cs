/*
 * Wraps a Spine SkeletonAnimation found on this object or its children and plays animations on
 * track 0 only. setAnimation and AddAnimation store a play window as fractions of the animation
 * length, and Update moves the track time forward so playback skips from the window end back to
 * its start. Start clears the tracks and subscribes to the Spine state's Start, End, Complete and
 * Interrupt events, which are re-raised as parameterless events; OnDestroy unsubscribes.
 * Coroutines flash the mesh colour and pause the time scale, and OnWillRenderObject forces an
 * override material.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationController : MonoBehaviour
{

    /// <summary>
    /// When true, the Spine event handlers log each start, end, completion and interrupt with the
    /// current Time.time.
    /// </summary>
    public bool debug = false;

    /// <summary>
    /// When set, OnWillRenderObject assigns it as the shared material of this object's MeshRenderer
    /// before each render.
    /// </summary>
    public Material materialOverride;

    /// <summary>
    /// Raised with no arguments from the Spine callbacks: Start on start, Change on interrupt,
    /// Complete then AfterComplete on end or on completion of a non-looping entry; the TrackEntry
    /// itself is not passed on.
    /// </summary>
    public delegate void AnimationDelegate();
    public event AnimationDelegate AnimationStart;
    public event AnimationDelegate AnimationChange;
    public event AnimationDelegate AnimationInterrupted;
    public event AnimationDelegate AnimationComplete;
    public event AnimationDelegate AnimationAfterComplete;

    /// <summary>
    /// Looked up in children on first use and cached; throws MissingComponentException if none
    /// exists, so every member that touches the Spine state fails the same way on an object without
    /// one.
    /// </summary>
    private SkeletonAnimation skeletonAnimation
    {
        get
        {
            if (_skeletonAnimation == null)
            {
                _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();

                if (_skeletonAnimation == null)
                    throw new MissingComponentException(this.name + " does not have a SkeletonAnimation component.");
            }

            return _skeletonAnimation;
        }
    }
    public Spine.AnimationState animationState { get { return skeletonAnimation.state; } }
    /// <summary>
    /// Only track 0 is read; null when nothing plays on it.
    /// </summary>
    public TrackEntry trackEntry { get { return animationState?.GetCurrent(0); } }
    private Skeleton skeleton { get { return skeletonAnimation.skeleton; } }
    /// <summary>
    /// Entries Spine reported as interrupted; onSpineAnimationEnd removes one here and skips the
    /// completion events for it. Created in Start before the handlers are subscribed.
    /// </summary>
    private List<TrackEntry> interruptedEntries;
    /// <summary>
    /// True only while AnimationComplete and AnimationAfterComplete are being raised.
    /// </summary>
    private bool triggeringEvent;
    private SkeletonAnimation _skeletonAnimation;
    private Coroutine _animationPauser;
    /// <summary>
    /// Time scale saved while a pause is in effect; null before a pause starts and after it ends.
    /// </summary>
    private float? _pausedTimeScale;
    private MeshRenderer _meshRenderer;
    private Coroutine _skeletonBlinker;

    /// <summary>
    /// Stops any running blink before starting a new one, so two blinks never alternate the colour
    /// at once. The renderer is the first MeshRenderer on this object or its children.
    /// </summary>
    public void FlashSkeleton(int blinkCount, Shader fillShader, Color flashColor, float delay)
    {
        var mr = GetComponentInChildren<MeshRenderer>();

        if (_skeletonBlinker != null)
        {
            StopCoroutine(_skeletonBlinker);
            _skeletonBlinker = null;
        }

        _skeletonBlinker = StartCoroutine(DoFlashSkeleton(blinkCount, mr, fillShader, flashColor, delay));
    }

    private IEnumerator DoFlashSkeleton(int blinkCount, MeshRenderer meshRenderer, Shader fillShader, Color flashColor, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // Each blink shows flashColor for two frames, then white for two: three blinks take twelve
        // frames after the delay. Writing .material gives the renderer its own material instance
        // in Unity, and the colour always ends on white.
        for (int i = 0; i < blinkCount; ++i)
        {
            meshRenderer.material.color = flashColor;

            yield return null;
            yield return null;

            meshRenderer.material.color = Color.white;

            yield return null;
            yield return null;
        }

        _skeletonBlinker = null;
    }

    /// <summary>
    /// Uses the renderer cached in Awake from this GameObject itself, not from children;
    /// OnWillRenderObject replaces it again whenever materialOverride is set.
    /// </summary>
    public void OverrideMaterial(Material newMaterial)
    {
        _meshRenderer.sharedMaterial = newMaterial;
    }

    public void ClearMaterialOverride()
    {
        // Clears the SkeletonAnimation's per-material override map; the shared material set by
        // OverrideMaterial is left as it is.
        skeletonAnimation.CustomMaterialOverride.Clear();
    }

    /// <summary>
    /// Requires an entry on track 0, since trackEntry is null otherwise.
    /// </summary>
    public string currAnimation { get { return trackEntry.Animation.Name; } }
    public float timeScale { get { return animationState.TimeScale; } set { animationState.TimeScale = value; } }
    /// <summary>
    /// Set by setAnimation and AddAnimation; the normalized pair is the play window Update
    /// enforces, as fractions of the animation length, 0 to 1 by default.
    /// </summary>
    public bool loop { get; private set; }
    public float normalizedStartTime { get; private set; }
    public float normalizedEndTime { get; private set; }
    /// <summary>
    /// Track time of the current entry in seconds; reads Infinity and ignores writes when track 0
    /// is empty.
    /// </summary>
    public float time
    {
        get
        {
            if (trackEntry == null)
                return Mathf.Infinity;
                
            return trackEntry.TrackTime;
        }
        set
        {
            if (trackEntry != null)
                trackEntry.TrackTime = value;
        }
    }
    public float endTime
    {
        get
        {
            if (trackEntry != null)
                return trackEntry.AnimationEnd;
            else
                return 0f;
        }
    }
    /// <summary>
    /// Can exceed 1 because Spine track time keeps growing across loops: a 2 s animation at track
    /// time 5 reads 2.5. Returns 1 with no entry.
    /// </summary>
    public float normalizedTime
    {
        get
        {
            if (trackEntry != null)
            {
                return time / endTime;
            }
            else
                return 1;
        }
    }

    /// <summary>
    /// SetAnimation replaces track 0 at once, so this.endTime afterwards reads the new animation's
    /// length. Absolute times are divided by that length: with a 2 s animation and absolute
    /// startTime 0.5, normalizedStartTime is 0.25 and time becomes 0.5; a relative startTime of
    /// 0.25 gives the same.
    /// </summary>
    public void setAnimation(string animationName, bool loop = false,
                             float startTime = 0, float endTime = 1f, bool absStartTime = false, bool absEndTime = false)
    {

        this.loop = loop;

        TrackEntry animEntry = animationState.SetAnimation(0, animationName, this.loop);

        normalizedStartTime = absStartTime ? (startTime / this.endTime) : startTime;
        normalizedEndTime = absEndTime ? (endTime / this.endTime) : endTime;

        this.time = absStartTime ? startTime : normalizedStartTime * this.endTime;
    }

    /// <summary>
    /// Queues after the current entry with zero delay; the window and start time are taken from the
    /// queued entry, since trackEntry still points at track 0's playing entry.
    /// </summary>
    public void AddAnimation(string animationName, bool loop = false,
                             float startTime = 0, float endTime = 1f, bool absStartTime = false, bool absEndTime = false)
    {
        this.loop = loop;

        TrackEntry animEntry = animationState.AddAnimation(0, animationName, this.loop, 0);

        // Example: a 3 s queued animation with absolute endTime 1.5 gives normalizedEndTime 0.5.
        // These window fields are shared with setAnimation, and Update applies them to whatever
        // entry track 0 is playing.
        normalizedStartTime = absStartTime ? (startTime / animEntry.AnimationEnd) : startTime;
        normalizedEndTime = absEndTime ? (endTime / animEntry.AnimationEnd) : endTime;

        animEntry.TrackTime = absStartTime ? startTime : normalizedStartTime * animEntry.AnimationEnd;
    }

    public string GetCurrentAnimationName()
    {
        return skeletonAnimation == null ? string.Empty : skeletonAnimation.AnimationName;
    }

    public void ResetAnimationTimeScale()
    {
        timeScale = 1f;
    }

    /// <summary>
    /// A new pause replaces any pending one; an old pauser already mid-pause gives its saved time
    /// scale back first.
    /// </summary>
    public void PauseCurrentAnimation(float delay, float duration)
    {
        if (_animationPauser != null)
        {
            StopCoroutine(_animationPauser);
            if (_pausedTimeScale.HasValue) timeScale = _pausedTimeScale.Value;
            _pausedTimeScale = null;
        }

        _animationPauser = StartCoroutine(DoPauseAnimation(delay, duration));
    }

    private IEnumerator DoPauseAnimation(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);

        // Example: at time scale 1.5 with delay 0.2 and duration 1, the state runs for 0.2 s,
        // freezes for 1 s, then returns to 1.5. WaitForSeconds counts Unity's scaled time, which
        // the Spine time scale does not affect.
        _pausedTimeScale = timeScale;
        timeScale = 0;
        yield return new WaitForSeconds(duration);
        timeScale = _pausedTimeScale.Value;
        _pausedTimeScale = null;
        _animationPauser = null;
    }

    void Awake()
    {
        // Only this GameObject is searched, unlike the Spine lookup that also checks children.
        _meshRenderer = GetComponent<MeshRenderer>();
    }
    void Start()
    {
        // Resets the window to the full animation and clears every track before subscribing to the
        // state events.
        loop = false;
        timeScale = 1f;

        normalizedStartTime = 0;
        normalizedEndTime = 1f;

        interruptedEntries = new List<TrackEntry>();
        triggeringEvent = false;

        animationState.ClearTracks();

        animationState.Start += onSpineAnimationStart;
        animationState.End += onSpineAnimationEnd;
        animationState.Complete += onSpineAnimationComplete;

        animationState.Interrupt += onSpineAnimationInterrupted;
    }

    // Update is called once per frame
    void Update()
    {
        // With endTime 2 and a window of 0.25 to 0.75, start is 0.5 and diff 0.5, so once time mod
        // 2 reaches 1.5 the time jumps by 1.0, for instance 1.5 to 2.5, which is 0.5 into the next
        // cycle. With the default window diff is 0 and time mod endTime stays below endTime, so
        // nothing changes.
        var currentTime = time % endTime;
        var end = endTime;

        var start = normalizedStartTime * end;
        var diff = (1 - normalizedEndTime) * end;


        if (trackEntry != null && (currentTime + diff) >= end)
        {
            time += diff + start;
        }
    }

    private void OnDestroy()
    {
        animationState.Start -= onSpineAnimationStart;
        animationState.End -= onSpineAnimationEnd;
        animationState.Complete -= onSpineAnimationComplete;

        animationState.Interrupt -= onSpineAnimationInterrupted;
    }

    private void onSpineAnimationStart(TrackEntry entry)
    {
        if (debug)
            Debug.Log($"Animation {entry.Animation.Name} started. {Time.time}");

        if (AnimationStart != null)
        {
            AnimationStart();
        }
    }

    /// <summary>
    /// An entry found in interruptedEntries is removed and ignored, so an interrupted animation
    /// raises only AnimationChange; any other entry raises AnimationComplete then
    /// AnimationAfterComplete.
    /// </summary>
    private void onSpineAnimationEnd(TrackEntry entry)
    {
        if (interruptedEntries.Remove(entry))
            return;

        if (debug)
            Debug.Log($"Animation {entry.Animation.Name} ended (by end). {Time.time}");

        triggeringEvent = true;

        if (AnimationComplete != null)
        {
            AnimationComplete();
        }

        if (AnimationAfterComplete != null)
        {
            AnimationAfterComplete();
        }

        triggeringEvent = false;
    }
    /// <summary>
    /// Looping entries complete every cycle and are skipped here, so only a non-looping entry
    /// raises the completion pair from this path.
    /// </summary>
    private void onSpineAnimationComplete(TrackEntry entry)
    {
        if (entry.Loop)
            return;

        if (debug)
            Debug.Log($"Animation {entry.Animation.Name} ended (by complete). {Time.time}");

        triggeringEvent = true;

        if (AnimationComplete != null)
        {
            AnimationComplete();
        }

        if (AnimationAfterComplete != null)
        {
            AnimationAfterComplete();
        }

        triggeringEvent = false;
    }

    private void onSpineAnimationInterrupted(TrackEntry entry)
    {
        if (debug)
            Debug.Log($"Animation {entry.Animation.Name} interrupted. {Time.time}");

        if (debug)
            Debug.LogFormat("Adding {0} from [{1}]", entry.Animation.Name, string.Join(", ", interruptedEntries.Select(e => e.Animation.Name).ToArray()));
        
        // Recorded so that the entry's later End event is swallowed.
        interruptedEntries.Add(entry);

        if (AnimationChange != null)
        {
            AnimationChange();
        }
    }

    /// <summary>
    /// Runs for each camera about to render the object, reassigning the override every time while
    /// it is set.
    /// </summary>
    void OnWillRenderObject()
    {
        if (materialOverride != null)
        {
            _meshRenderer.sharedMaterial = materialOverride;
        }
    }
}
