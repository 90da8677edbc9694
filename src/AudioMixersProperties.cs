/*
 * A ScriptableObject that keeps, for each AudioMixer, its name and the names of its exposed
 * parameters. Each MixerProperties is built from one mixer. Its constructor reads those names
 * through reflection on a property named exposedParameters. It keeps them in the mixer's order,
 * except that "Master_Volume" is moved to the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioMixersProperties : ScriptableObject
{
    public static string path = "Assets/Frankenstein/Resources/Scriptables/AudioMixersProperties";
    public static string resourcePath = "Scriptables/AudioMixersProperties";

    public List<MixerProperties> mixersNames = new List<MixerProperties>();

    [System.Serializable]
    public class MixerProperties
    {
        public string name;
        public AudioMixer mixer;

        public List<string> properties;
        /// <summary>
        /// The constructor does not fill values, so it holds only what serialization or other code
        /// puts there.
        /// </summary>
        [HideInInspector]
        public List<float> values;

        public MixerProperties(AudioMixer _mixer)
        {
            mixer = _mixer;
            name = mixer.name;

            System.Type type = mixer.GetType();
            // GetProperty returns null when the mixer type has no such property, and then the
            // GetValue call below throws.
            System.Reflection.PropertyInfo propertyInfo = type.GetProperty("exposedParameters");
            object value = propertyInfo.GetValue(mixer, null);
            System.Array data = (System.Array)value;

            bool hasMasterVolume = false;
            properties = new List<string>(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                object prop = data.GetValue(i);
                // Each array element is read the same way, by its public field "name".
                string n = (string)prop.GetType().GetField("name").GetValue(prop);

                // Master_Volume is skipped here and added after the loop, so it always comes last.
                // For example, exposed [Master_Volume, Music, Sfx] gives [Music, Sfx,
                // Master_Volume].
                if (n == "Master_Volume")
                {
                    hasMasterVolume = true;
                    continue;
                }

                properties.Add(n);
            }

            if (hasMasterVolume)
                properties.Add("Master_Volume");
        }
    }
}
