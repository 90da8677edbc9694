// Stand-in for UnityEngine.AudioClip (a length and a format; no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        AudioClip() { }

        // Stand-in only: a clip of the given length in seconds, for hosts and tests.
        public AudioClip(string name, float lengthSeconds, int frequency = 44100)
        {
            this.name = name;
            this.frequency = frequency;
            channels = 1;
            samples = Mathf.RoundToInt(lengthSeconds * frequency);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
