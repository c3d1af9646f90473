// Plain stand-in for the Unity engine (sprites, renderers and sound), written from what src/ and
// example/ call. It is not Unity: nothing is drawn, and no sound is played: the audio source
// prints the clip it would play.
using System;

namespace UnityEngine
{
    /// <summary>A blank placeholder picture: a name and a width in pixels, at 100 pixels a unit.</summary>
    public class Sprite : Object
    {
        public Sprite(string name, float width)
        {
            this.name = name;
            rect = new Rect(width);
        }

        public Rect rect { get; }
        public float pixelsPerUnit => 100f;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color { a = 1f };
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"Sound: {clip.name}");
    }
}
