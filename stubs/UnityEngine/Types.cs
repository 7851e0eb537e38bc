// Stand-in for Unity's value types, physics body, audio, logging and Inspector attributes: they
// keep the values they are given; nothing is simulated or played.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
    }

    public static class Mathf
    {
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying;

        public void Play()
        {
            // isPlaying stays true once set, unlike Unity, where it turns false when the clip
            // ends.
            isPlaying = true;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }
}
