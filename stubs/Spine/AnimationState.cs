// Stand-in for Spine.AnimationState and Spine.TrackEntry (Spine runtime): tracks of entries advanced by Update, raising Start/Interrupt/End/Complete/Event; an animation name the data lacks gets a 1-second placeholder animation instead of Spine's "Animation not found" ArgumentException.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1f;
        }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Interrupt;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Replaces the track's entry: the old one gets Interrupt then End, the new one Start; queued entries are dropped.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                current.Next = null;
                Raise(current, current.OnInterrupt, Interrupt);
                Raise(current, current.OnEnd, End);
            }
            TrackEntry entry = new TrackEntry(trackIndex, FindOrCreate(animationName), loop);
            SetCurrent(entry);
            return entry;
        }

        /// <summary>
        /// Queues an entry after the last one of the track. A delay &lt;= 0 counts from the end of
        /// the previous entry (of its current loop cycle when it loops); a positive delay counts
        /// from the previous entry's start. On an empty track the entry starts at once and waits
        /// out its delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(trackIndex, FindOrCreate(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.Delay = Math.Max(delay, 0f);
                SetCurrent(entry);
                return entry;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            if (delay <= 0f)
            {
                float duration = last.AnimationEnd - last.AnimationStart;
                float cycles = last.Loop && duration > 0f ? 1f + (float)Math.Floor(last.TrackTime / duration) : 1f;
                delay += Math.Max(duration * cycles, last.Loop ? 0f : last.TrackTime);
            }
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        /// <summary>Ends every track's entry (End) and drops queued entries.</summary>
        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current != null)
                {
                    tracks[i] = null;
                    current.Next = null;
                    Raise(current, current.OnEnd, End);
                }
            }
        }

        /// <summary>
        /// Advances each track by delta * TimeScale * entry.TimeScale: raises Event for the timed
        /// events crossed, Complete at the end of each loop cycle (once for a non-looping entry),
        /// then moves to a queued entry whose delay has passed (End on the old, Start on the new).
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float step = delta * entry.TimeScale;
                if (entry.Delay > 0f)
                {
                    entry.Delay -= step;
                    if (entry.Delay > 0f)
                    {
                        continue;
                    }
                    step = -entry.Delay;
                    entry.Delay = 0f;
                }
                Advance(entry, step);
                TrackEntry next = entry.Next;
                if (next != null && tracks[i] == entry && entry.TrackTime >= next.Delay)
                {
                    float leftover = entry.TrackTime - next.Delay;
                    next.Delay = 0f;
                    next.TrackTime = leftover;
                    entry.Next = null;
                    tracks[i] = next;
                    Raise(entry, entry.OnEnd, End);
                    Raise(next, next.OnStart, Start);
                }
            }
        }

        private void Advance(TrackEntry entry, float step)
        {
            float from = entry.TrackTime;
            float to = from + step;
            bool first = !entry.started;
            entry.started = true;
            entry.TrackTime = to;
            float duration = entry.AnimationEnd - entry.AnimationStart;
            if (!entry.Loop || duration <= 0f)
            {
                FireEvents(entry, first ? float.NegativeInfinity : Math.Min(from, duration), Math.Min(to, duration));
                if ((first || from < duration) && to >= duration && tracks[entry.TrackIndex] == entry)
                {
                    Raise(entry, entry.OnComplete, Complete);
                }
                return;
            }
            int cycle = (int)Math.Floor(from / duration);
            int lastCycle = (int)Math.Floor(to / duration);
            for (int c = cycle; c <= lastCycle && tracks[entry.TrackIndex] == entry; c++)
            {
                float low = c == cycle && !first ? from - c * duration : float.NegativeInfinity;
                float high = c == lastCycle ? to - c * duration : duration;
                FireEvents(entry, low, high);
                if (c < lastCycle)
                {
                    Raise(entry, entry.OnComplete, Complete);
                }
            }
        }

        /// <summary>Raises the events with low &lt; time - AnimationStart &lt;= high.</summary>
        private void FireEvents(TrackEntry entry, float low, float high)
        {
            foreach (Event e in entry.Animation.events)
            {
                float time = e.Time - entry.AnimationStart;
                if (time > low && time <= high && tracks[entry.TrackIndex] == entry)
                {
                    entry.OnEvent?.Invoke(entry, e);
                    Event?.Invoke(entry, e);
                }
            }
        }

        private void SetCurrent(TrackEntry entry)
        {
            while (tracks.Count <= entry.TrackIndex)
            {
                tracks.Add(null);
            }
            tracks[entry.TrackIndex] = entry;
            Raise(entry, entry.OnStart, Start);
        }

        private Animation FindOrCreate(string animationName)
        {
            return data.FindAnimation(animationName) ?? data.AddAnimation(animationName, 1f);
        }

        private static void Raise(TrackEntry entry, TrackEntryDelegate own, TrackEntryDelegate shared)
        {
            own?.Invoke(entry);
            shared?.Invoke(entry);
        }
    }

    public class TrackEntry
    {
        internal bool started;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationEnd = animation.Duration;
            TimeScale = 1f;
        }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Interrupt;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; }
        public float Delay { get; set; }
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        public TrackEntry Next { get; internal set; }

        /// <summary>Where in the animation the entry is, wrapped for loops and held at the end otherwise.</summary>
        public float AnimationTime
        {
            get
            {
                float duration = AnimationEnd - AnimationStart;
                if (Loop && duration > 0f)
                {
                    return AnimationStart + TrackTime % duration;
                }
                return Math.Min(AnimationStart + TrackTime, AnimationEnd);
            }
        }

        public bool IsComplete
        {
            get { return TrackTime >= AnimationEnd - AnimationStart; }
        }

        internal AnimationState.TrackEntryDelegate OnStart
        {
            get { return Start; }
        }

        internal AnimationState.TrackEntryDelegate OnInterrupt
        {
            get { return Interrupt; }
        }

        internal AnimationState.TrackEntryDelegate OnEnd
        {
            get { return End; }
        }

        internal AnimationState.TrackEntryDelegate OnComplete
        {
            get { return Complete; }
        }

        internal AnimationState.TrackEntryEventDelegate OnEvent
        {
            get { return Event; }
        }
    }
}
