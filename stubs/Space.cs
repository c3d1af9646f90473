// Plain stand-in for the Unity engine (vectors, rotations, colours, transforms and the maths the
// scripts call), written from what src/ and example/ call. It is not Unity.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    /// <summary>A rotation kept as its Euler angles in degrees, which is all the scripts use.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Rect
    {
        public float width;
        public Rect(float width) { this.width = width; }
    }

    /// <summary>Only the alpha: nothing is drawn, so the scripts' fades are all a colour carries here.</summary>
    public struct Color
    {
        public float a;
    }

    /// <summary>Objects have no parents here, so the local position is the position.</summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public void Rotate(float x, float y, float z) =>
            rotation = Quaternion.Euler(rotation.eulerAngles.x + x, rotation.eulerAngles.y + y, rotation.eulerAngles.z + z);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(sizeDelta.x);
    }

    public static class Mathf
    {
        public static float Abs(float value) => Math.Abs(value);
        public static float Sin(float radians) => (float)Math.Sin(radians);
        public static int RoundToInt(float value) => (int)Math.Round(value);

        public static bool Approximately(float a, float b) =>
            Math.Abs(a - b) <= Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-6f);

        /// <summary>Below min gives min, else above max gives max; crossed bounds are not swapped.</summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp((value - a) / (b - a), 0f, 1f);

        /// <summary>
        /// Moves current toward target as a critically damped spring that settles in about
        /// smoothTime seconds, over this frame's Time.deltaTime.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2f / Math.Max(smoothTime, 1e-4f);
            float dt = Time.deltaTime;
            float offset = current - target;
            float decay = (float)Math.Exp(-omega * dt);
            float push = currentVelocity + omega * offset;
            currentVelocity = (currentVelocity - omega * push * dt) * decay;
            return target + (offset + push * dt) * decay;
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }
}
