// Stand-in for Spine's runtime (Spine, Spine.Unity): animation tracks that remember what was set
// and queued, skeleton attachments and bones by name. No skeleton data exists, so nothing plays
// by itself; the host raises named events with AnimationState.RaiseEvent.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public string Animation;
        public bool Loop;
        public float TimeScale = 1;
        public TrackEntry Next;
    }

    public class EventData { public string name; }
    public class Event { public EventData Data; }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public event TrackEntryEventDelegate Event;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public const string Empty = "<empty>";

        public TrackEntry GetCurrent(int track) { return tracks.TryGetValue(track, out TrackEntry e) ? e : null; }

        public TrackEntry SetAnimation(int track, string animationName, bool loop)
        {
            return tracks[track] = new TrackEntry { Animation = animationName, Loop = loop };
        }

        public TrackEntry AddAnimation(int track, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { Animation = animationName, Loop = loop };
            TrackEntry last = GetCurrent(track);
            // The delay is ignored and nothing ever advances to Next, unlike Spine, where a queued
            // entry starts after its delay.
            if (last == null) return tracks[track] = entry;
            while (last.Next != null) last = last.Next;
            return last.Next = entry;
        }

        public TrackEntry SetEmptyAnimation(int track, float mixDuration) { return SetAnimation(track, Empty, false); }
        public TrackEntry AddEmptyAnimation(int track, float mixDuration, float delay) { return AddAnimation(track, Empty, false, delay); }

        public void RaiseEvent(string name)
        {
            if (Event != null) Event(GetCurrent(0), new Event { Data = new EventData { name = name } });
        }
    }

    public class Bone
    {
        public string name;
    }

    public class Skeleton
    {
        public readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
        public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }
        /// <summary>
        /// Any name gives a new bone here, while Spine's FindBone gives null for a bone the
        /// skeleton lacks.
        /// </summary>
        public Bone FindBone(string boneName) { return new Bone { name = boneName }; }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
        public Spine.AnimationState AnimationState { get { return state; } }
        public Skeleton skeleton = new Skeleton();
    }

    public class BoneFollower : UnityEngine.MonoBehaviour
    {
        public Bone bone;
    }
}
