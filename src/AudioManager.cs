/*
 * Plays music and sound effects through one lazily created singleton. It owns two AudioSources on
 * a persistent "Audio" GameObject: a looping music channel and a one-shot effect channel. Clip
 * names become paths through AssetURI.GetAudioPath under a folder ("Sound" by default, "Music" for
 * tracks) and load through AssetManager. IsMusic and IsSound gate playback. mMusicBackup keeps a
 * track that PlayMusicBack returns to, so a track played with save false can be undone.
 */
using UnityEngine;

public class AudioManager
{
    private static AudioManager mInstance = null;

    AudioSource mMusicSource = null;
    AudioSource mEffectSource = null;

    /// <summary>
    /// Last requested track name, recorded even when music is off or its clip fails to load, so
    /// turning IsMusic on can start it later.
    /// </summary>
    private string mMusicPlaying = null;
    /// <summary>
    /// Track that PlayMusicBack restores; PlayMusic sets it only when save is true and the clip
    /// started, or Backup sets it directly.
    /// </summary>
    private string mMusicBackup = null;

    private bool mIsMusic = true;
    private bool mIsEffect = true;
    
    public void PlaySound(string name)
    {
        PlaySound("Sound", name, 1f);
    }

    public void PlaySound(string name, float delay)
    {
        PlaySound("Sound",name,1f,delay);
    }

    public void PlaySound(string folder, string name, float pitch = 1f)
    {
        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        PlaySound(clip, pitch);
    }

    public void PlaySound(AudioClip clip, float pitch = 1f)
    {
        if (!mIsEffect || mEffectSource == null || clip == null)
        {
            return;
        }

        // The effect source holds a single clip, so a new sound replaces any effect still playing.
        mEffectSource.clip = clip;
        mEffectSource.loop = false;
        mEffectSource.time = 0f;
        mEffectSource.pitch = pitch;
        mEffectSource.volume = 1.5f;

        mEffectSource.Play();
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    public void PlaySound(string folder, string name, float pitch, float delay)
    {
        if (!mIsEffect || mEffectSource == null)
        {
            return;
        }

        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);

        if (clip == null)
        {
            return;
        }

        mEffectSource.clip = clip;
        mEffectSource.loop = false;
        mEffectSource.time = 0f;
        mEffectSource.pitch = pitch;
        mEffectSource.volume = 1.5f;

        // The clip starts after delay seconds; any PlaySound call made before then swaps the clip
        // on the same source.
        mEffectSource.PlayDelayed(delay);
    }

    /// <summary>
    /// 停止音效
    /// </summary>
    public void StopSound()
    {
        if (mEffectSource == null)
        {
            return;
        }

        mEffectSource.Stop();
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="name"></param>
    public void PlayMusic(string name, bool save = true)
    {
        if (name == null || name == string.Empty)
        {
            return;
        }

        // Skips a restart when the same track is already playing, so asking for it again does not
        // rewind the music.
        if (mMusicPlaying == name && mMusicSource.isPlaying)
        {
            return;
        }

        mMusicPlaying = name;

        if (!mIsMusic || mMusicSource == null)
        {
            return;
        }

        string path = AssetURI.GetAudioPath("Music", name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);

        if (clip == null)
        {
            return;
        }

        mMusicSource.clip = clip;
        mMusicSource.loop = true;
        mMusicSource.time = 0f;
        mMusicSource.volume = 1.5f;

        mMusicSource.Play();

        if (save)
        {
            mMusicBackup = name;
        }
    }

    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopMusic()
    {
        if (mMusicSource == null)
        {
            return;
        }

        mMusicSource.Stop();
    }

    public void PlayMusicBack()
    {
        PlayMusic(mMusicBackup, true);
    }

    /// <summary>
    /// 设置背景音量
    /// </summary>
    /// <param name="volume"></param>
    public void SetMusicVolume(float volume)
    {
        if (!mIsMusic)
        {
            mMusicSource.volume = 1f;
            return;
        }

        mMusicSource.volume = volume;
    }

    public static void PlayButtonSound()
    {
        GetInstance().PlaySound("normal_button");
    }

    public static AudioManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AudioManager();

            GameObject node = new GameObject();
            // DontDestroyOnLoad keeps the node and its sources alive across scene loads, such as
            // the reload of "Main" in GameManager.RetrunLogin.
            GameObject.DontDestroyOnLoad(node);
            node.name = "Audio";

            // Both sources sit on one node: the first one added is the music channel and the
            // second is the effect channel.
            mInstance.mMusicSource = node.AddComponent<AudioSource>();
            mInstance.mEffectSource = node.AddComponent<AudioSource>();
        }
        return mInstance;
    }

    public bool IsMusic
    {
        get { return mIsMusic; }
        set
        {
            mIsMusic = value;
            if (value)
            {
                // Replays mMusicPlaying; with save true it also becomes the backup track.
                PlayMusic(mMusicPlaying, true);
            }
            else
            {
                StopMusic();
            }
        }
    }
    
    public bool IsSound
    {
        get { return mIsEffect; }
        set
        {
             mIsEffect = value;
             if (!value)
             {
                StopSound();
             }
        }
    }

    public string Backup
    {
        set { mMusicBackup = value; }
    }
}
