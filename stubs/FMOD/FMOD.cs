// Stand-in for the FMOD audio engine's C# API (FMOD, FMOD.Studio): no sound is made. Events play on
// the engine's frame clock along timelines read from Assets/Banks/, and their callbacks receive
// their properties through unmanaged memory, as the native engine hands them over.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_EVENT_NOTFOUND }

    /// <summary>A pointer to a UTF-8 string in unmanaged memory.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StringWrapper
    {
        IntPtr nativeUtf8Ptr;
        public StringWrapper(IntPtr ptr) { nativeUtf8Ptr = ptr; }
        public static implicit operator string(StringWrapper s) { return Marshal.PtrToStringUTF8(s.nativeUtf8Ptr); }
    }
}

namespace FMOD.Studio
{
    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        DESTROYED = 0x2,
        STOPPED = 0x20,
        TIMELINE_MARKER = 0x800,
        TIMELINE_BEAT = 0x1000,
        SOUND_STOPPED = 0x4000,
        ALL = 0xFFFFFFFF
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters);

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIMELINE_MARKER_PROPERTIES
    {
        public StringWrapper name;
        public int position;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIMELINE_BEAT_PROPERTIES
    {
        public int bar;
        public int beat;
        public int position;
        public float tempo;
        public int timesignatureupper;
        public int timesignaturelower;
    }

    /// <summary>One playing instance of an event along its bank's timeline.</summary>
    public class EventInstance
    {
        internal readonly string path;
        internal readonly FMODUnity.Timeline timeline;
        EVENT_CALLBACK callback;
        EVENT_CALLBACK_TYPE mask;
        internal bool playing, released, invalid;
        internal float position, volume = 1f;   // position in ms
        int beatCount;

        internal EventInstance(string path, FMODUnity.Timeline timeline)
        {
            this.path = path;
            this.timeline = timeline;
        }


        public RESULT setCallback(EVENT_CALLBACK cb, EVENT_CALLBACK_TYPE type = EVENT_CALLBACK_TYPE.ALL)
        {
            callback = cb;
            mask = type;
            return RESULT.OK;
        }

        public RESULT setVolume(float v)
        {
            volume = v;
            return RESULT.OK;
        }

        public RESULT setTimelinePosition(int ms)
        {
            position = ms;
            beatCount = timeline == null || timeline.tempo <= 0 ? 0 : (int)Math.Ceiling(ms / timeline.BeatMs);
            return RESULT.OK;
        }

        public RESULT start()
        {
            if (invalid) return RESULT.ERR_INVALID_HANDLE;
            if (timeline == null || !FMODUnity.RuntimeManager.IsLoaded(timeline.bank)) return RESULT.ERR_EVENT_NOTFOUND;
            if (playing) setTimelinePosition(0);
            playing = true;
            FMODUnity.RuntimeManager.Started(this);
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored here: ALLOWFADEOUT ends the event at once, just as IMMEDIATE does,
        /// whereas the real engine lets the event's fade-out play before it stops.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (playing) End();
            else position = 0;
            return RESULT.OK;
        }

        public RESULT release()
        {
            released = true;
            if (!playing) Destroy();
            return RESULT.OK;
        }

        void End()
        {
            playing = false;
            setTimelinePosition(0);
            Fire(EVENT_CALLBACK_TYPE.SOUND_STOPPED, IntPtr.Zero);
            Fire(EVENT_CALLBACK_TYPE.STOPPED, IntPtr.Zero);
            if (released) Destroy();
        }

        void Destroy()
        {
            if (invalid) return;
            invalid = true;
            Fire(EVENT_CALLBACK_TYPE.DESTROYED, IntPtr.Zero);
        }

        /// <summary>
        /// Every callback here receives IntPtr.Zero as its event instance, while the real engine
        /// passes the handle of the instance that raised it.
        /// </summary>
        void Fire(EVENT_CALLBACK_TYPE type, IntPtr parameters)
        {
            if (callback == null || (mask & type) == 0) return;
            // An exception in a callback ends that callback only, as it does under the engine.
            try { callback(type, IntPtr.Zero, parameters); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        /// <summary>Moves the timeline on by dt seconds, firing the markers and beats it passes.</summary>
        internal void Advance(float dt)
        {
            if (!playing) return;
            float from = position;
            position += dt * 1000f;
            foreach (KeyValuePair<string, float> m in timeline.markers)
                if (m.Value >= from && m.Value < position && playing) Marker(m.Key, m.Value);
            while (playing && timeline.tempo > 0 && beatCount * timeline.BeatMs < position)
            {
                if (beatCount * timeline.BeatMs >= from) Beat();
                beatCount++;
            }
            if (!playing || position < timeline.length) return;
            if (timeline.loop >= 0) setTimelinePosition((int)timeline.loop);
            else End();
        }

        void Marker(string name, float at)
        {
            if (callback == null || (mask & EVENT_CALLBACK_TYPE.TIMELINE_MARKER) == 0) return;
            IntPtr text = Marshal.StringToCoTaskMemUTF8(name);
            IntPtr props = Marshal.AllocHGlobal(Marshal.SizeOf<TIMELINE_MARKER_PROPERTIES>());
            try
            {
                Marshal.StructureToPtr(new TIMELINE_MARKER_PROPERTIES { name = new StringWrapper(text), position = (int)at }, props, false);
                Fire(EVENT_CALLBACK_TYPE.TIMELINE_MARKER, props);
            }
            finally
            {
                Marshal.FreeHGlobal(props);
                Marshal.FreeCoTaskMem(text);
            }
        }

        void Beat()
        {
            if (callback == null || (mask & EVENT_CALLBACK_TYPE.TIMELINE_BEAT) == 0) return;
            IntPtr props = Marshal.AllocHGlobal(Marshal.SizeOf<TIMELINE_BEAT_PROPERTIES>());
            try
            {
                // The time signature is always given as 4/4 and bars are counted in fours,
                // whatever the event's own signature; the real engine reports the signature set on
                // the event's timeline.
                Marshal.StructureToPtr(new TIMELINE_BEAT_PROPERTIES
                {
                    bar = beatCount / 4 + 1, beat = beatCount % 4 + 1, position = (int)(beatCount * timeline.BeatMs),
                    tempo = timeline.tempo, timesignatureupper = 4, timesignaturelower = 4
                }, props, false);
                Fire(EVENT_CALLBACK_TYPE.TIMELINE_BEAT, props);
                FMODUnity.RuntimeManager.Beat();
            }
            finally { Marshal.FreeHGlobal(props); }
        }
    }
}
