// Stand-in for Unity's Camera, Renderer (visibility only), Animation and audio: nothing is drawn or heard,
// an animation only remembers what plays, and a sound that plays is a logged line.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 16f / 9f;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.All<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        internal bool Sees(Vector3 point)
        {
            Vector3 p = transform.InverseTransformPoint(point);
            if (p.z < nearClipPlane || p.z > farClipPlane) return false;
            float half = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * p.z;
            return Math.Abs(p.y) <= half && Math.Abs(p.x) <= half * aspect;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal bool seen;

        internal override void OnCloned() { seen = false; }

        // OnBecameInvisible goes to a renderer's object when the main camera saw it and no longer does, or it was disabled.
        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            foreach (Renderer r in Engine.All<Renderer>())
            {
                // Visibility is one point, the object's position, as seen by the main camera
                // alone, and only the change to invisible is reported; Unity tests the renderer's
                // bounds against every camera and also sends OnBecameVisible.
                bool visible = r.enabled && cam != null && cam.Sees(r.transform.position);
                bool wasSeen = r.seen;
                r.seen = visible;
                if (wasSeen && !visible) r.gameObject.SendMessage("OnBecameInvisible");
            }
        }
    }

    public class AnimationClip : Object
    {
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        public float speed = 1f;
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        // The clip that plays now.
        public string playing { get; private set; }

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        // The first clip is the default one, and plays from the start.
        public void AddClip(AnimationClip clip)
        {
            states.Add(new AnimationState { clip = clip });
            if (playing == null) playing = clip.name;
        }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        /// <summary>
        /// Switches to the clip at once, where Unity fades between the clips over time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public bool Play(string name)
        {
            if (this[name] == null) return false;
            playing = name;
            return true;
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        internal override void OnCloned()
        {
            states = states.ConvertAll(s => new AnimationState { clip = s.clip, speed = s.speed });
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public AudioRolloffMode rolloffMode;
        public float volume = 1f;

        public void Play() { Debug.Log("sound: " + (clip == null ? "none" : clip.name)); }
    }
}
