// Stand-in for Unity's engine (UnityEngine): light, animator, sound and the UI slider.
// Sound is a device that is not rebuilt: each play is printed with its clip's name.
using System;
using System.IO;

namespace UnityEngine
{
    public class Light : Component
    {
        public Color color = Color.white;
        public float spotAngle = 30;
        public float range = 10;
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Console.WriteLine($"{gameObject.name}: trigger {name}");
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"{gameObject.name}: plays {clip}");
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name}: plays {clip} once");
    }

    // Assets/Resources, copied beside the game's build
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            var found = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
            // Unity returns the loaded asset; this stub gives a new empty T named by the path.
            return found.Length > 0 ? new T { name = path } : null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float _value;
        public float maxValue = 1;

        public float value
        {
            get => _value;
            set => _value = Math.Clamp(value, 0, maxValue);
        }
    }
}
