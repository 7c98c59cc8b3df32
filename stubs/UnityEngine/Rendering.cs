// Stand-in for Unity (not Unity itself): cameras, renderers, particles, sprites and audio, as state only.
// Nothing is drawn or heard; a sound that an unmuted source plays is noted in UnityStandIn.Host.Heard.
using System.Linq;

namespace UnityEngine
{
    // An orthographic camera over the fixed Screen.width x Screen.height.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                return Engine.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position
                + transform.right * ((p.x / Screen.width - 0.5f) * 2f * HalfWidth)
                + transform.up * ((p.y / Screen.height - 0.5f) * 2f * orthographicSize)
                + transform.forward * p.z;
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward); }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            return new Vector3((Vector3.Dot(d, transform.right) / (2f * HalfWidth) + 0.5f) * Screen.width,
                (Vector3.Dot(d, transform.up) / (2f * orthographicSize) + 0.5f) * Screen.height,
                Vector3.Dot(d, transform.forward));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        public void Stop() { isPlaying = false; }
    }

    // Blank art: a sprite is its name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    // A silent clip: a name and a length in seconds.
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Engine.realTime; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        void Hear(AudioClip c)
        {
            if (!mute && c != null) UnityStandIn.Host.Heard.Add(c.name);
        }

        public void Play()
        {
            isPlaying = true;
            Hear(clip);
        }

        public void PlayScheduled(double time) { Play(); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { Hear(c); }
    }
}
