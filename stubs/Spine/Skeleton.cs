// Stand-in for the Spine runtime data types (Spine: SkeletonData, Animation, EventData, Event, Skin, BoneData, Bone, Skeleton). Animations, events and bones are placeholders defined in code with SkeletonData.AddAnimation/AddEvent/AddBone; a skin name the data lacks is created on SetSkin instead of throwing.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();
        public readonly List<EventData> Events = new List<EventData>();
        public readonly List<BoneData> Bones = new List<BoneData>();
        public readonly List<Skin> Skins = new List<Skin>();

        /// <summary>
        /// Defines a placeholder animation with timed events, e.g.
        /// AddAnimation("ATTACK", 0.5f, (0.1f, "HIT_START"), (0.3f, "HIT_END")). Replaces an
        /// animation of the same name. Events not declared with AddEvent are declared here.
        /// </summary>
        public Animation AddAnimation(string name, float duration, params (float time, string eventName)[] events)
        {
            Animation animation = new Animation(name, duration);
            foreach ((float time, string eventName) key in events)
            {
                EventData data = FindEvent(key.eventName) ?? AddEvent(key.eventName);
                animation.events.Add(new Event(key.time, data));
            }
            animation.events.Sort((a, b) => a.Time.CompareTo(b.Time));
            Animations.RemoveAll(a => a.Name == name);
            Animations.Add(animation);
            return animation;
        }

        /// <summary>Declares an event; its String defaults to its name.</summary>
        public EventData AddEvent(string name, string stringValue = null, int intValue = 0, float floatValue = 0f)
        {
            EventData data = new EventData(name) { String = stringValue ?? name, Int = intValue, Float = floatValue };
            Events.Add(data);
            return data;
        }

        /// <summary>Declares a bone at (x, y) in skeleton space.</summary>
        public BoneData AddBone(string name, float x = 0f, float y = 0f)
        {
            BoneData data = new BoneData(name) { X = x, Y = y };
            Bones.Add(data);
            return data;
        }

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }

        public EventData FindEvent(string eventDataName)
        {
            return Events.Find(e => e.Name == eventDataName);
        }

        public Skin FindSkin(string skinName)
        {
            return Skins.Find(s => s.Name == skinName);
        }
    }

    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BoneData
    {
        public BoneData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>A bone without parent: its position is in skeleton space; nothing animates it.</summary>
    public class Bone
    {
        public Bone(BoneData data)
        {
            Data = data;
            X = data.X;
            Y = data.Y;
        }

        public BoneData Data { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }

        public Vector3 GetLocalPosition()
        {
            return new Vector3(X, Y, 0f);
        }
    }

    public class Skeleton
    {
        private readonly List<Bone> bones = new List<Bone>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        /// <summary>One bone per BoneData, including bones added to the data after the skeleton was made.</summary>
        public List<Bone> Bones
        {
            get
            {
                for (int i = bones.Count; i < Data.Bones.Count; i++)
                {
                    bones.Add(new Bone(Data.Bones[i]));
                }
                return bones;
            }
        }
        public Skin Skin { get; private set; }

        /// <summary>A name the data lacks gets a new empty skin (Spine would throw).</summary>
        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null)
            {
                skin = new Skin(skinName);
                Data.Skins.Add(skin);
            }
            Skin = skin;
        }

        /// <summary>Placeholder skeletons have no slots, so there is nothing to reset.</summary>
        public void SetSlotsToSetupPose()
        {
        }

        public Bone FindBone(string boneName)
        {
            return Bones.Find(b => b.Data.Name == boneName);
        }
    }
}
