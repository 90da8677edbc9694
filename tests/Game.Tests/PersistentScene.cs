// The Persistent scene's parts that mini-games call: a SceneController, the AudioManager (its SFX group) and the CinematicBars.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

static class PersistentScene
{
    /// <summary>
    /// AudioManager and CinematicBars share the same SceneController. The returned SFX group is
    /// where the piano tests route their notes.
    /// </summary>
    public static AudioMixerGroup Build()
    {
        AudioMixerGroup group = new AudioMixer("Mixer").AddGroup("Master/SFX");
        var controller = new GameObject("SceneController").AddComponent<SceneController>();
        new GameObject("AudioManager").AddComponent<AudioManager>().Set("_SFX", group).sceneController = controller;
        var bars = new GameObject("CinematicBars").AddComponent<CinematicBars>();
        bars.Set("animator", bars.gameObject.AddComponent<Animator>()).sceneController = controller;
        return group;
    }

    public static string[] Playing()
    {
        // Clip names are sorted so assertions compare the playing sounds regardless of source
        // order. Sources without a clip are skipped.
        return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name).OrderBy(n => n).ToArray();
    }
}
