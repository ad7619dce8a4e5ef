// Stand-in for FMOD Studio's Unity integration (FMODUnity, FMOD, FMOD.Studio): a plain sound device that logs what it plays.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    // The device: every live instance by handle id, and the muted buses.
    // An event belongs to the bus named by its path's first folder (event:/SFX/jump -> bus:/SFX); bus:/ is the master.
    internal static class SoundDevice
    {
        internal class Voice
        {
            public string path;
            public string bus;
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public bool released;
        }

        internal static readonly Dictionary<int, Voice> voices = new Dictionary<int, Voice>();
        internal static readonly HashSet<string> muted = new HashSet<string>();
        static int nextId = 1;

        // Called by the host between runs.
        internal static void Reset()
        {
            voices.Clear();
            muted.Clear();
        }

        internal static string BusOf(string eventPath)
        {
            string rest = eventPath == null ? "" : eventPath.Replace("event:/", "");
            int slash = rest.IndexOf('/');
            return slash > 0 ? "bus:/" + rest.Substring(0, slash) : "bus:/";
        }

        internal static bool IsMuted(string bus)
        {
            return muted.Contains("bus:/") || muted.Contains(bus);
        }

        internal static int Create(string path)
        {
            voices[nextId] = new Voice { path = path, bus = BusOf(path) };
            return nextId++;
        }

        internal static void Stop(int id, Voice v)
        {
            if (v.state == PLAYBACK_STATE.STOPPED)
            {
                return;
            }
            v.state = PLAYBACK_STATE.STOPPED;
            Debug.Log("FMOD stop " + v.path);
            if (v.released)
            {
                voices.Remove(id);
            }
        }
    }

    // A handle to an event instance; the default value is an invalid handle.
    public struct EventInstance
    {
        internal int handle;

        SoundDevice.Voice Voice
        {
            get
            {
                SoundDevice.Voice v;
                return SoundDevice.voices.TryGetValue(handle, out v) ? v : null;
            }
        }

        public bool isValid()
        {
            return Voice != null;
        }

        // Starts the event (a playing one goes on). On a muted bus it runs silently.
        public RESULT start()
        {
            SoundDevice.Voice v = Voice;
            if (v == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Unlike FMOD, which restarts an instance that is already playing and reports STARTING
            // before PLAYING, this stub sets the state to PLAYING at once.
            if (v.state != PLAYBACK_STATE.PLAYING && !SoundDevice.IsMuted(v.bus))
            {
                Debug.Log("FMOD play " + v.path);
            }
            v.state = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            SoundDevice.Voice v = Voice;
            if (v == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // The mode is ignored here, so the instance becomes STOPPED at once. In FMOD,
            // ALLOWFADEOUT passes through STOPPING while the event fades out.
            SoundDevice.Stop(handle, v);
            return RESULT.OK;
        }

        // The instance is destroyed once it has stopped.
        public RESULT release()
        {
            SoundDevice.Voice v = Voice;
            if (v == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            v.released = true;
            if (v.state == PLAYBACK_STATE.STOPPED)
            {
                SoundDevice.voices.Remove(handle);
            }
            return RESULT.OK;
        }

        public void clearHandle()
        {
            handle = 0;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            SoundDevice.Voice v = Voice;
            state = v == null ? PLAYBACK_STATE.STOPPED : v.state;
            return v == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct Bus
    {
        internal string path;

        public RESULT setMute(bool mute)
        {
            if (path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (mute)
            {
                SoundDevice.muted.Add(path);
            }
            else
            {
                SoundDevice.muted.Remove(path);
            }
            Debug.Log((mute ? "FMOD mute " : "FMOD unmute ") + path);
            return RESULT.OK;
        }

        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            Debug.Log("FMOD stop all " + path);
            // As in stop, the mode is ignored and each matching event stops at once.
            foreach (KeyValuePair<int, SoundDevice.Voice> pair in new List<KeyValuePair<int, SoundDevice.Voice>>(SoundDevice.voices))
            {
                if (path == "bus:/" || pair.Value.bus == path)
                {
                    SoundDevice.Stop(pair.Key, pair.Value);
                }
            }
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            if (!SoundDevice.IsMuted(SoundDevice.BusOf(path)))
            {
                Debug.Log("FMOD play " + path);
            }
        }

        public static EventInstance CreateInstance(string path)
        {
            // Any path gives a valid instance in this stub, while FMODUnity throws for an event
            // path that the loaded banks lack.
            return new EventInstance { handle = SoundDevice.Create(path) };
        }

        public static Bus GetBus(string path)
        {
            // Any path gives a usable bus here, while FMODUnity throws for a bus path that the
            // banks lack.
            return new Bus { path = path };
        }
    }
}
