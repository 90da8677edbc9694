using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Classe représentant une AudioSource
    /// On peut soit la manipuler facilement via la classe soit via la propriété "souce"
    /// </summary>
    public class CustomAudioSource
    {
        public AudioSource source;
        public bool neverStop;
        public bool isWaiting;

        public CustomAudioSource(AudioSource _source)
        {
            source = _source;
        }

        public static implicit operator AudioSource(CustomAudioSource _source)
        {
            return _source.source;
        }

        public bool enabled { get { return source.enabled; } set { source.enabled = value; } }
        public AudioClip clip { get { return source.clip; } set { source.clip = value; } }
        public float volume { get { return source.volume; } set { source.volume = value; } }
        public float pitch { get { return source.pitch; } set { source.pitch = value; } }
        public bool loop { get { return source.loop; } set { source.loop = value; } }
        public float spatialBlend { get { return source.spatialBlend; } set { source.spatialBlend = value; } }
        public bool isPlaying { get { return source.isPlaying; } }
        public void Play()
        {
            source.Play();
        }
    }


    [SerializeField] private AudioMixerGroup _ambiant;
    [SerializeField] private AudioMixerGroup _SFX;
    [SerializeField] private AudioMixerGroup _music;

    //Dictionnaires d'AudioSource globale : On center les paramètres de nos audios en fonction du AudioMixer qu'on utilise
    Dictionary<AudioMixerGroup, List<CustomAudioSource>> globalSources = new Dictionary<AudioMixerGroup, List<CustomAudioSource>>();
    //Dictionnaire d'AudioSource locale : On créer un "objet pivot" qui aura des coordonnées, un parent sur lequel la source puisse se rattacher, utilie puor bruit de foules terrains de foot etc
    Dictionary<AudioMixerGroup, List<CustomAudioSource>> localSources = new Dictionary<AudioMixerGroup, List<CustomAudioSource>>();
    // Liste des sources de la scène précédente. Utilisé pour arrêter l'ambiance entre deux changements de scène
    private List<CustomAudioSource> previousSceneSources = new List<CustomAudioSource>();

    public static AudioMixerGroup ambiant { get { return instance._ambiant; } }
    public static AudioMixerGroup SFX { get { return instance._SFX; } }
    public static AudioMixerGroup music { get { return instance._music; } }

    public SceneController sceneController;
    static AudioManager _instance;
    float timer;
    /// <summary>
    /// On défini le gestionaire d'audio comme un singleton
    /// </summary>
    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
                if (_instance == null)
                {
                    Debug.LogError("Ajouttez un audioManager dans Persistant please.");
                }
            }

            return _instance;
        }
    }

    private void Awake()
    {
        sceneController.BeforeSceneFadeOut -= OnBeforeSceneUnload;
        sceneController.BeforeSceneFadeOut += OnBeforeSceneUnload;
    }

    private void OnBeforeSceneUnload(string sceneName, float fadeduration)
    {
        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                StartCoroutine(FadeSound(source, fadeduration));
            }
        }
    }
    private void OnAfterSceneLoad(string sceneName)
    {
        foreach (var source in previousSceneSources)
        {
            StartCoroutine(FadeSound(source, 5));
        }
        previousSceneSources.Clear();
    }
    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > 5)
        {
            timer -= 5;
            CleanSources();
        }
    }

    #region Sound Manager
    public AudioSource PlaySoundGlobal(AudioClip clip, AudioMixerGroup outputGroup)
    {
        return PlaySoundGlobal(clip, outputGroup, false, 0, 0,1);
    }

    /// <summary>
    /// Joue un son globalement sans avoir de source particulière, commence la lecture en configurant les paramètres a part
    /// </summary>
    /// <param name="clip"> Le son représenté par un audio clip ? </param>
    /// <param name="outputGroup"> Le group de sortie du son (et donc la source d'affichage) </param>
    /// <param name="loop"> Y a t'il une boucle</param>
    /// <param name="fadeTime"> LE temps de FadeIn</param>
    /// <param name="delay"> Voulez vous un court délai avent de jouer le son (en seconde) </param>
    public AudioSource PlaySoundGlobal(AudioClip clip, AudioMixerGroup outputGroup, bool loop, float fadeTime, float delay, float volume)
    {        

        var source = GetSource(outputGroup, true);
        source.clip = clip;
        source.loop = loop;
        source.spatialBlend = 0;
        PlaySoundPreCoroutine(source, loop, delay, fadeTime, volume);
        return source;
    }
    /// <summary>
    /// play a sound locally, will be represented physically in the scene and change based on the listener
    /// </summary>
    /// <param name="position">the position of the sound in the world</param>
    /// <param name="clip">the clip of sound to play</param>
    /// <param name="outputGroup">a group in the AudioMixer</param>
    /// <param name="loop">is the sound looping</param>
    public CustomAudioSource PlaySoundLocal(Vector3 position, AudioClip clip, AudioMixerGroup outputGroup, bool loop, float fadeTime, float delay, float volume)
    {
        var gameObject = new GameObject("Sound Local " + clip.name + "  " + outputGroup.name);
        Transform transform = gameObject.transform;
        transform.position = position;
        return  PlaySoundLocal(transform, clip, outputGroup, loop, fadeTime, delay, volume);
    }
    /// <summary>
    /// Jouer un son locale
    /// </summary>
    /// <param name="position">la position du transform object</param>
    /// <param name="clip">Le clip de sont a jouer</param>
    /// <param name="outputGroup">Le AudioMixerGroup de sortie</param>
    /// <param name="loop">Looping ?</param>
    /// <param name="fadeTime">le temps de transition</param>
    /// <param name="delay">Délai avant de lancer le son</param>
    public CustomAudioSource PlaySoundLocal(Transform position, AudioClip clip, AudioMixerGroup outputGroup, bool loop, float fadeTime, float delay, float volume)
    {
        var source = position.gameObject.AddComponent<AudioSource>();
        return  PlaySoundLocal(source, clip, outputGroup, loop, fadeTime, delay, volume);
    }

    public CustomAudioSource PlaySoundLocal(AudioSource source, AudioClip clip, AudioMixerGroup outputGroup, bool loop, float fadeTime, float delay, float volume)
    {
        if (!localSources.ContainsKey(outputGroup))
        {
            localSources.Add(outputGroup, new List<CustomAudioSource>());
        }
        source.clip = clip;
        source.loop = loop;
        source.outputAudioMixerGroup = outputGroup;
        CustomAudioSource cAS = new CustomAudioSource(source);
        localSources[outputGroup].Add(cAS);
        PlaySoundPreCoroutine(cAS, loop, delay, fadeTime, volume);
        return cAS;
    }
    /// <summary>
    /// On lance le son avec le délai et/ou le fade sous le silence si on a entré une valeur dans ces paramètres
    /// </summary>
    void PlaySoundPreCoroutine(CustomAudioSource source, bool loop, float delay, float fadeTime, float volume)
    {

        if (delay > 0 || fadeTime > 0)
        {
            StartCoroutine(PlaySound(source, delay, fadeTime, volume));
        }
        else
        {
            source.enabled = true;
            source.source.gameObject.SetActive(true);
            if (loop)
            {
                source.Play();
            }
            else
            {
                source.source.PlayOneShot(source.clip);
            }

            source.volume = volume;
        }

    }

    /// <summary>
    /// Play a sound source
    /// </summary>
    IEnumerator PlaySound(CustomAudioSource source, float delay, float fadeTime, float volume)
    {
        source.isWaiting = true;
        yield return new WaitForSeconds(delay);
        if (source == null)
        {
            yield break;
        }
        source.enabled = true;

        source.source.gameObject.SetActive(true);
        source.Play();
        source.isWaiting = false;
        var timer = fadeTime;
        source.volume = 0;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            source.volume = Mathf.MoveTowards(source.volume, volume, Time.deltaTime / fadeTime);
            yield return null;
        }

        source.volume = volume;
    }
    /// <summary>
    /// stop a sound
    /// </summary>
    /// <param name="clip">the clip of sound to stop</param>
    public AudioSource StopSound(AudioClip clip, float fadeTime = 0)
    {

        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    if (fadeTime == 0)
                    {
                        StopSource(source);
                    }
                    else
                    {
                        StartCoroutine(FadeSound(source, fadeTime));
                    }
                    return source;
                }

            }
        }

        foreach (var item in localSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    if (fadeTime == 0)
                    {
                        StopSource(source);
                    }
                    else
                    {
                        StartCoroutine(FadeSound(source, fadeTime));
                    }
                    return source;
                }

            }
        }
        Debug.LogWarning("Sound to stop " + clip.name + " not found, you may want to launch it first");
        return null;
    }

    public List<AudioSource> StopAllSoundsWithName(AudioClip clip, float fadeTime = 0)

    {
        List<AudioSource> sources = new List<AudioSource>();
        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    if (fadeTime == 0)
                    {
                        StopSource(source);
                    }
                    else
                    {
                        StartCoroutine(FadeSound(source, fadeTime));
                    }
                    sources.Add(source);
                }
            }
        }

        foreach (var item in localSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    if (fadeTime == 0)
                    {
                        StopSource(source);
                    }
                    else
                    {
                        StartCoroutine(FadeSound(source, fadeTime));
                    }
                    sources.Add(source);
                }
            }
        }
        return sources;
    }
    /// <summary>
    /// Arrêt tout les sons du même AudioMixerGroup
    /// </summary>
    public void StopGroup(AudioMixerGroup group)
    {
        if (globalSources.ContainsKey(group))
        {
            foreach (AudioSource source in globalSources[group])
            {
                StopSource(source);
            }
        }
        if (localSources.ContainsKey(group))
        {
            foreach (AudioSource source in localSources[group])
            {
                StopSource(source);
            }
        }
    }
    /// <summary>
    /// Arreter tout les sons qui ont été enregisté dans l'audio manager
    /// </summary>
    internal void StopAllSounds()
    {
        foreach (var item in globalSources)
        {
            foreach (AudioSource source in item.Value)
            {
                StopSource(source);
            }
        }
        foreach (var item in localSources)
        {
            foreach (AudioSource source in item.Value)
            {
                StopSource(source);
            }
        }
    }
    /// <summary>
    /// Arrêter tout les sons qui ont été enregistrés dans l'AM.
    /// </summary>
    /// <param name="fadeTime"> Le fade pour arrêter tout les sons (en secondes) </param>
    internal void StopAllSounds(float fadeTime)
    {
        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                StartCoroutine(FadeSound(source, fadeTime));
            }
        }
        foreach (var item in localSources)
        {
            foreach (var source in item.Value)
            {
                StartCoroutine(FadeSound(source, fadeTime));
            }
        }
    }
    void StopSource(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.enabled = false;

        if (source.transform.parent == transform)
        {
            source.gameObject.SetActive(false);
        }
    }
    public void CleanSources()
    {
        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                if (!source.isPlaying && !source.isWaiting)
                {
                    StopSource(source);
                }
            }
        }

        foreach (var item in localSources)
        {
            for (int i = item.Value.Count - 1; i >= 0; i--)
            {

                var source = item.Value[i];
                if (source == null || source.source == null)
                {
                    item.Value.RemoveAt(i);
                    continue;
                }
                if (!source.isWaiting && !source.isPlaying && !source.neverStop)
                {
                    StopSource(source);
                }
            }
        }
    }

    /// <summary>
    /// Fade a sound into silence
    /// </summary>
    /// <param name="source">The audio source to fade</param>
    /// <param name="fadeTime"> How long we wait before stopping the sound</param>
    IEnumerator FadeSound(CustomAudioSource source, float fadeTime, float target = 0)
    {
        if (source.clip == null)
        { yield break; }
        UIDebug.WriteLine("Fade sound '" + source.source.clip + "'", false);
        float initialVolume = source.volume;
        float timer = 0;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            source.volume = Mathf.Lerp(initialVolume, target, Mathf.InverseLerp(0, fadeTime, timer));
            yield return null;
        }

        StopSource(source);
    }

    #endregion

    #region AudioSource Manager

    /// <summary>
    /// Get or create an audio source from a specific AudioMixerGroup
    /// </summary>
    /// <param name="empty"> null = Get any, true = get one without clip present (empty), false = get one with a clip still in it </param>
    public CustomAudioSource GetSource(AudioMixerGroup group, bool? empty = null)
    {
        if (!globalSources.ContainsKey(group))
        {
            if (empty == true || empty == null)
            {
                var newSource = CreateSource(group);
                globalSources.Add(group, new List<CustomAudioSource>());
                var source = new CustomAudioSource(newSource);
                globalSources[group].Add(source);
                return source;
            }
        }
        foreach (var source in globalSources[group])
        {
            // Compare the clip of the source with having a source playing
            if (source.clip == null)
            {
                if (empty == true || empty == null)
                {
                    return source;
                }
            }
            if (source.clip != null)
            {
                if (empty == false || empty == null)
                {
                    return source;
                }
            }

        }
        // If we can't find a matching source

        if (empty == true || empty == null)
        {
            // If we need more sources (either because empty = true, or empty == null returning nothing before)
            var newSource = CreateSource(group);
            var source = new CustomAudioSource(newSource);
            globalSources[group].Add(source);
            return source;
        }

        Debug.LogError("Can't find a source using " + group.name);
        return null;
    }
    /// <summary>
    /// Retrieve AudioSource globally using the clip present in it
    /// </summary>
    /// <param name="clip">The clip you want to find</param>
    public AudioSource GetSource(AudioClip clip)
    {
        foreach (var item in globalSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    return source;
                }

            }
        }

        foreach (var item in localSources)
        {
            foreach (var source in item.Value)
            {
                if (source.clip == clip)
                {
                    return source;
                }

            }
        }
        Debug.LogWarning("Sound to find " + clip.name + " not found, you may want to launch it first");
        return null;
    }

    AudioSource CreateSource(AudioMixerGroup group)
    {
        var newSourceGO = new GameObject("Audio_" + group.name);
        newSourceGO.transform.position = transform.position;
        newSourceGO.transform.SetParent(transform);
        AudioSource newSource = newSourceGO.AddComponent<AudioSource>();
        newSource.playOnAwake = false;
        newSource.outputAudioMixerGroup = group;
        return newSource;
    }

    public void SetSoundToGlobal(AudioSource source)
    {
        source.transform.SetParent(null);
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(source.gameObject, gameObject.scene);
        source.transform.parent = transform.parent;

        if (!globalSources.ContainsKey(source.outputAudioMixerGroup))
        {
            globalSources.Add(source.outputAudioMixerGroup, new List<CustomAudioSource>());
            globalSources[source.outputAudioMixerGroup].Add(new CustomAudioSource(source));
        }
        else
        {

            globalSources[source.outputAudioMixerGroup].Add(new CustomAudioSource(source));
        }

    }

    #endregion

}
