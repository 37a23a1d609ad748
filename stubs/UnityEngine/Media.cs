// Stand-in for Unity's sound, animation and rendering parts and the script attributes. Nothing is
// heard or drawn: these keep the state the game's scripts read back.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when the clip ends;
        /// Animation.Play below acts the same.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        List<AnimationState> states = new List<AnimationState>();

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Play(string name)
        {
            if (!states.Exists(s => s.name == name)) states.Add(new AnimationState { name = name });
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;

        public void Play() { }
        public void Stop() { }
    }

    public class Material : Object { }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }
}
