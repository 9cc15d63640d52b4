/*
 * Plays named sound effects and music tracks through one AudioSource per entry, set up as Sound
 * and Music arrays in the inspector. Awake publishes the instance in the static field i. Start
 * gives each entry its own child GameObject with an AudioSource and indexes the entries by name,
 * so every lookup method needs Start to have run. Sound methods return early while the sound state
 * reads Mute and log a warning for unknown names. Only one music track is tracked as current:
 * starting another stops it first, and pause, mute and stop act on that track.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Sound {
    public string name;
    public AudioClip clip;
    [Range(0.0f, 1.0f)]
    public float volume = 1.0f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1.0f;
    /// <summary>
    /// This is the total width of random volume variation as a fraction of volume. Each play picks
    /// a factor in [1 - shaking/2, 1 + shaking/2].
    /// </summary>
    [Range(0.0f, 0.5f)]
    public float volumeShaking = 0.1f;
    [Range(0.0f, 0.5f)]
    public float pitchShaking = 0.1f;

    public bool bypassEffects;
    public bool bypassListenerEffects;
    public bool bypassReverbZones;

    private AudioSource _source;

    /// <summary>
    /// Setting the source also loads this entry's clip into it, so the AudioSource can play with no
    /// further setup.
    /// </summary>
    public AudioSource source {
        get { return _source; }
        set { 
            _source = value;
            _source.clip = clip;
        }
    }

    public void Play(bool loop = false) {
        // Volume 1.0 with volumeShaking 0.1 gives a volume in [0.95, 1.05]; pitch varies the same
        // way from pitchShaking.
        _source.volume = volume * (1.0f + Random.Range(-volumeShaking / 2.0f, volumeShaking / 2.0f));
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        _source.loop = loop;
        _source.Play();
    }

    /// <summary>
    /// Uses the given pitch exactly, with no random variation, and leaves loop as the last call set
    /// it.
    /// </summary>
    public void Play(float pitch) {
        _source.volume = volume * (1.0f + Random.Range(-volumeShaking / 2.0f, volumeShaking / 2.0f));
        _source.pitch = pitch;
        _source.Play();
    }

    public void PlayDelayed(bool loop = false, float delay = 0.1f) {
        _source.volume = volume * (1.0f + Random.Range(-volumeShaking / 2.0f, volumeShaking / 2.0f));
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        _source.loop = loop;
        _source.PlayDelayed(delay);
    }

    public void PlayOneShot() {
        _source.volume = volume * (1.0f + Random.Range(-volumeShaking / 2.0f, volumeShaking / 2.0f));
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        // PlayOneShot plays the clip on top of whatever the source is already playing, using the
        // volume and pitch just set on the source.
        _source.PlayOneShot(clip);
    }

    public void Stop() {
        _source.Stop();
    }
}

[System.Serializable]
public class Music {
    public string name;
    public AudioClip clip;
    [Range(0.0f, 1.0f)]
    public float volume = 1.0f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1.0f;
    [Range(0.0f, 0.5f)]
    public float volumeShaking = 0.1f;
    [Range(0.0f, 0.5f)]
    public float pitchShaking = 0.1f;

    private AudioSource _source;

    public AudioSource source {
        get { return _source; }
        set { 
            _source = value;
            _source.clip = clip;
        }
    }

    /// <summary>
    /// Recomputes volume with fresh random variation; unmuteMusic calls it to restore sound after
    /// muteMusic set it to zero.
    /// </summary>
    public void setVolume()
    {
        _source.volume = volume * (1.0f + Random.Range (-volumeShaking / 2.0f, volumeShaking / 2.0f));
    }

    public void Play(bool loop = false) {
        // When music is muted the track still starts, but at volume 0, so a later unmuteMusic
        // makes it audible without restarting it.
        if (AudioManager.i.soundModel.getMusicState() == SoundModel.SoundState.Mute)
        {
            _source.volume = 0;
        } else {
            setVolume();
        }
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        _source.loop = loop;
        _source.Play();
    }

    public void PlayDelayed(bool loop = false, float delay = 0.1f) {
        if (AudioManager.i.soundModel.getMusicState() == SoundModel.SoundState.Mute)
        {
            _source.volume = 0;
        } else {
            setVolume();
        }
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        _source.loop = loop;
        _source.PlayDelayed(delay);
    }

    public void PlayOneShot() {
        _source.volume = volume * (1.0f + Random.Range(-volumeShaking / 2.0f, volumeShaking / 2.0f));
        _source.pitch = pitch * (1.0f + Random.Range(-pitchShaking / 2.0f, pitchShaking / 2.0f));
        _source.PlayOneShot(clip);
    }

    public void Stop() {
        _source.Stop();
    }

    /// <summary>
    /// Pause keeps the playback position so that UnPause resumes from there, unlike Stop.
    /// </summary>
    public void Pause() {
        _source.Pause();
    }

    public void UnPause() {
        _source.UnPause();
    }

}

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; Music reaches the manager's soundModel through it.
    /// </summary>
    public static AudioManager i;

    public SoundModel soundModel;

    [SerializeField]
    private Sound[] sounds;

    [SerializeField]
    private Music[] musics;

    /// <summary>
    /// These dictionaries are created in Start and are null until then.
    /// </summary>
    private Dictionary<string, Sound> soundsDict;
    private Dictionary<string, Music> musicsDict;
    /// <summary>
    /// The track last started by PlayMusic or PlayMusicWithDelay; null until one starts, and still
    /// set after StopMusic.
    /// </summary>
    private Music currentMusic;

    void Awake() {
        i = this;
    }

    void Start() {
        soundsDict = new Dictionary<string, Sound>();
        foreach (var s in sounds) {
            var newGO = new GameObject("Sound " + s.name);
            newGO.transform.SetParent(transform);
            s.source = newGO.AddComponent<AudioSource>();
            s.source.bypassEffects = s.bypassEffects;
            s.source.bypassListenerEffects = s.bypassListenerEffects;
            s.source.bypassReverbZones = s.bypassReverbZones;
            // Dictionary.Add throws on a duplicate key, so names in sounds must be unique; the
            // same holds for musics.
            soundsDict.Add(s.name, s);
        }

        musicsDict = new Dictionary<string, Music>();
        foreach (var s in musics) {
            var newGO = new GameObject("Music " + s.name);
            newGO.transform.SetParent(transform);
            s.source = newGO.AddComponent<AudioSource>();
            // Music sources never start on their own and skip effects, listener effects and reverb
            // zones, whatever the entry holds.
            s.source.playOnAwake = false;
            s.source.bypassEffects = true;
            s.source.bypassListenerEffects = true;
            s.source.bypassReverbZones = true;
            musicsDict.Add(s.name, s);
        }
    }

    public void PlaySound(string name, bool loop = false) {
        // While sounds are muted the call does nothing, not even the missing-name warning.
        if (soundModel.getSoundState() == SoundModel.SoundState.Mute) {
            return;
        }
        
        
        if (soundsDict.ContainsKey(name)) {
            soundsDict[name].Play(loop);
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }

    public void PlaySound(string name, float pitch) {
        if (soundModel.getSoundState() == SoundModel.SoundState.Mute) {
            return;
        }
        
        
        if (soundsDict.ContainsKey(name)) {
            soundsDict[name].Play(pitch);
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }


    public void PlaySoundWithDelay(string name, float delay, bool loop = false) {
        if (soundModel.getSoundState() == SoundModel.SoundState.Mute) {
            return;
        }
        

        if (soundsDict.ContainsKey(name)) {
            soundsDict[name].PlayDelayed(loop, delay);
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }

    public void PlayOneShot(string name) {
        if (soundModel.getSoundState() == SoundModel.SoundState.Mute) {
            return;
        }
        

        if (soundsDict.ContainsKey(name)) {
            soundsDict[name].PlayOneShot();
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }

    public void StopSound(string name) {
        // Unknown names are ignored here without the warning that the play methods log.
        if (soundsDict.ContainsKey(name)) {
            soundsDict[name].Stop();
        }
    }

    public void StopAllSounds() {
        foreach (var sound in soundsDict.Values) {
            sound.Stop();
        }
    }

    /// <summary>
    /// Returns the entry's AudioSource, or null after a warning for an unknown name.
    /// </summary>
    public AudioSource GetAudioSource(string name) {
        if (soundsDict.ContainsKey(name)) {
            return soundsDict[name].source;
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }

        return null;
    }

    /// <summary>
    /// The current track is stopped first even when it is the same track, so replaying restarts it
    /// from the beginning. Music always loops here.
    /// </summary>
    public void PlayMusic(GameModel.GameMode gameMode) {        
        string name = FindCurrentMusicName(gameMode);
        if (musicsDict.ContainsKey(name)) {
            if (currentMusic != null)
            {
                currentMusic.Stop();
            }
            musicsDict[name].Play(true);
            currentMusic = musicsDict[name];
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }

    public void PlayMusicWithDelay(GameModel.GameMode gameMode, float delay) {
        string name = FindCurrentMusicName(gameMode);
        if (musicsDict.ContainsKey(name)) {
            if (currentMusic != null)
            {
                currentMusic.Stop();
            }
            musicsDict[name].PlayDelayed(true, delay);
            currentMusic = musicsDict[name];
        } else {
            Debug.LogWarning("AudioManager: Sound not found, " + name);
        }
    }

    /// <summary>
    /// Maps each game mode to a track name; Undefined and any other value fall back to the Normal
    /// track.
    /// </summary>
    private string FindCurrentMusicName(GameModel.GameMode gameMode) {
        string musicName = string.Empty;
        switch (gameMode) {
            case GameModel.GameMode.Normal:
                musicName = "JumpingJoe_music_01";
                break;
            case GameModel.GameMode.Hard:
                musicName = "Jjoe_music_menu";
                break;
            case GameModel.GameMode.TimeAttack:
                musicName = "Ducky Duck";
                break;
            case GameModel.GameMode.Undefined:
            default:
                musicName = "JumpingJoe_music_01";
                break;
        }

        return musicName;
    }

    public void PauseMusic() {
        if (currentMusic != null)
        {
            currentMusic.Pause();
        }
    }

    public void UnPauseMusic() {
        if (currentMusic != null)
        {
            currentMusic.UnPause();
        }
    }

    public void StopMusic() {
        if (currentMusic != null)
        {
            currentMusic.Stop();
        }
    }

    /// <summary>
    /// Sets the current track's volume to zero without pausing it, so its playback position keeps
    /// advancing.
    /// </summary>
    public void muteMusic() {
        if (currentMusic != null)
        {
            currentMusic.source.volume = 0;
        }
    }

    public void unmuteMusic() {
        if (currentMusic != null) {
            currentMusic.setVolume();
        }
    }

    /// <summary>
    /// Stops only the sounds already playing. New ones are held back only by the Mute check in each
    /// play method, which reads soundModel.
    /// </summary>
    public void muteSounds() {
        StopAllSounds();
    }

}
