// The Persistent scene's audio that mini-games play through: a SceneController, the AudioManager and a mixer group.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

static class GameAudio
{
    public static AudioMixerGroup Build()
    {
        var manager = new GameObject("AudioManager").AddComponent<AudioManager>();
        manager.sceneController = new GameObject("SceneController").AddComponent<SceneController>();
        return new AudioMixer("Mixer").AddGroup("Master/SFX");
    }

    public static string[] Playing()
    {
        return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name).OrderBy(n => n).ToArray();
    }
}
