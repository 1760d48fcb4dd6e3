/*
 * Lazily creates one AudioManager GameObject that owns three things, all held in static fields: a
 * shared AudioSource for one-shot sounds, a keyed dictionary of effect sources and an indexed list
 * of BGM sources. The Add methods build sources from Resources clips, and later calls drive those
 * sources by key or index. Effect loudness goes through the global AudioListener volume. BGM
 * sources ignore the listener and take their own volume, with both mute flags saved in
 * PlayerPrefs. GetSharedInstance must run before any other member, because it also creates the
 * collections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// OnDestroy clears this, so the next GetSharedInstance call builds a new manager.
    /// </summary>
    private static AudioManager _audioManager;
    /// <summary>
    /// Target BGM volume, used by SetBgmVolume and PlayBGM and as the end point of a fade-in.
    /// </summary>
    public float _bgmVolume = 1;

    private static List<AudioSource> _bgmAudioSourceList;
    /// <summary>
    /// Keys are unique: Add throws on a duplicate key, and the indexer lookups below throw on an
    /// unknown key.
    /// </summary>
    private static Dictionary<string, AudioSource> _audioSourceDictionary;
    


    public static AudioManager GetSharedInstance()
    {
        if(_audioManager == null)
        {
            GameObject gameObject = new GameObject();
            gameObject.name = "AudioManager";
            gameObject.AddComponent<AudioManager>();
            _audioManager = gameObject.GetComponent<AudioManager>();
            // The collections are created only together with the instance, so a rebuilt manager
            // starts with both empty.
            _audioSourceDictionary = new Dictionary<string, AudioSource>();
            _bgmAudioSourceList = new List<AudioSource>();
            // PlaySimpleSound reuses this AudioSource on the manager itself.
            gameObject.AddComponent<AudioSource>();
        }

        return _audioManager;
    }

    private void Start()
    {
        // Reapplies the saved effect mute to AudioListener.volume and writes the same value back
        // to PlayerPrefs.
        SetSfxMute(IsSfxMute());
    }

    //2D Sound 등록
    public AudioClip Add2DAudioClip(string audioClipName, string key, float volume, bool isLoop = false)
    {
        AudioClip audioClip = null;
        // The as cast yields null when nothing of clip type loads at that path. The source is
        // still created and registered, and the keyed methods then only log.
        audioClip = Resources.Load(audioClipName) as AudioClip;

        GameObject gameObject = new GameObject("AudioSource_" + key);
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().loop = isLoop;
        // The key overwrites the name given in the constructor.
        gameObject.name = key;
        gameObject.GetComponent<AudioSource>().spatialBlend = 0f;
        gameObject.transform.parent = transform;
        // A duplicate key throws here, after the GameObject has already been created.
        _audioSourceDictionary.Add(key, gameObject.GetComponent<AudioSource>());

        return audioClip;
    }

    //2D BGM 사운드 변경
    public AudioClip ChangeBGM(string audioClipName, string key, bool isLoop = false)
    {
        // Looks the key up in the effect dictionary, not the BGM list, so the key must already
        // have been registered through an Add method.
        AudioSource audioSource = GetAudioSource(key);
        audioSource.clip = Resources.Load(audioClipName) as AudioClip;
        audioSource.loop = isLoop;
        audioSource.name = key;
        audioSource.spatialBlend = 0f;

        return audioSource.clip;
    }

    public AudioSource AddBgmAudioClip(string audioClipName, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;

        GameObject gameObject = new GameObject();
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().loop = isLoop;
        // BGM sources ignore listener pause and volume, so SetSfxMute, SetSfxVolume and
        // SetPauseListener leave them unchanged. Playback and volume for these sources go through
        // the list.
        gameObject.GetComponent<AudioSource>().ignoreListenerPause = true;
        gameObject.GetComponent<AudioSource>().ignoreListenerVolume = true;
        gameObject.GetComponent<AudioSource>().spatialBlend = 0f;
        gameObject.transform.parent = transform;
        _bgmAudioSourceList.Add(gameObject.GetComponent<AudioSource>());

        return gameObject.GetComponent<AudioSource>();
    }

    public void RemoveBgmAudioClip()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        for(int i= _bgmAudioSourceList.Count - 1; i>=0; --i)
        {
            Destroy(_bgmAudioSourceList[i].gameObject);
            _bgmAudioSourceList.RemoveAt(i);
        }
    }

    public void SetBgmVolume(float volume)
    {
        // The stored value is kept so that later PlayBGM calls and fades use it.
        _bgmVolume = volume;
        foreach (var audioSource in _bgmAudioSourceList)
        {
            audioSource.volume = volume;
        }
    }
    public void SetMute(bool isMute)
    {
        // PlayBGM and FadeInBgm read this flag again whenever they start a source.
        PlayerPrefs.SetInt("IsBgmMute", isMute ? 1 : 0);
        foreach (var audioSource in _bgmAudioSourceList)
        {
            audioSource.mute = isMute;
        }
    }

    public void SetSfxMute(bool isMute)
    {
        PlayerPrefs.SetInt("IsSfxMute", isMute ? 1 : 0);
        // Effect mute zeroes the global listener volume, which BGM sources ignore.
        AudioListener.volume = isMute ? 0 : 1;
    }

    public void SetSfxVolume(float volume)
    {
        // Saves nothing to PlayerPrefs, so the saved mute state is applied again the next time
        // Start runs.
        AudioListener.volume = volume;
    }

    public bool IsBgmMute()
    {
        // Any stored value other than 0 counts as muted, and a missing key reads as 0, meaning not
        // muted.
        return PlayerPrefs.GetInt("IsBgmMute", 0) == 0 ? false : true;
    }

    public bool IsSfxMute()
    {
        return PlayerPrefs.GetInt("IsSfxMute", 0) == 0 ? false : true;
    }

    //3D Sound 등록
    public void Add3DAudioClip(string audioClipName, string key, Vector3 position, float volume, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;

        GameObject gameObject = new GameObject();
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().loop = isLoop;
        gameObject.name = key;
        gameObject.transform.parent = transform;
        gameObject.transform.position = position;
        // Registered by key like the 2D version, so a duplicate key throws here as well.
        _audioSourceDictionary.Add(key, gameObject.GetComponent<AudioSource>());
    }

    //3D Sound 등록
    public AudioSource Add3DAudioClip(string audioClipName, string key, Transform parent, float volume, float fadeOutDistance = 100, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;

        GameObject gameObject = new GameObject();
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().loop = isLoop;
        gameObject.GetComponent<AudioSource>().dopplerLevel = 0.0f;
        gameObject.name = key;
        gameObject.GetComponent<AudioSource>().minDistance = 5;
        gameObject.GetComponent<AudioSource>().maxDistance = fadeOutDistance;
        // Sitting at the parent's local origin, the source follows the parent as it moves.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
        _audioSourceDictionary.Add(key, gameObject.GetComponent<AudioSource>());

        return gameObject.GetComponent<AudioSource>();
    }

    //해당 사운드 일회재생 간단하게
    public void PlaySimpleSound(string path, float vol, bool ignoreListenerVolume = false)
    {
        AudioClip clip = Resources.Load(path) as AudioClip;
        PlaySimpleSound(clip, vol, ignoreListenerVolume);
    }

    //해당 사운드 일회재생 간단하게
    public void PlaySimpleSound(AudioClip audioClip, float vol, bool ignoreListenerVolume = false)
    {
        // Reads the static instance rather than this. Each call resets volume, pitch, blend and
        // distances on the shared source before PlayOneShot.
        AudioSource audioSource = _audioManager.GetComponent<AudioSource>();
        audioSource.volume = vol;
        audioSource.spatialBlend = 0f;
        audioSource.minDistance = 100000;
        audioSource.maxDistance = 100000;
        audioSource.pitch = 1;
        audioSource.ignoreListenerVolume = ignoreListenerVolume;
        audioSource.PlayOneShot(audioClip);
    }

    public void PlaySimple3DSound(string path, Vector3 pos)
    {
        AudioClip clip = Resources.Load(path) as AudioClip;

        GameObject gameObject = new GameObject();
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = clip;
        gameObject.GetComponent<AudioSource>().loop = false;
        gameObject.transform.position = pos;
        gameObject.GetComponent<AudioSource>().Play();
        // Waits one second past the clip length. For example, a 2.5 s clip is destroyed after 3.5
        // s. If the path loads no clip, reading clip.length throws.
        StartCoroutine(Remove3DSoundObject(gameObject, clip.length + 1));
    }

    IEnumerator Remove3DSoundObject(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(go);
    }

    //key에 해당하는 사운드 재생
    public AudioClip PlayAudioSource(string key)
    {
        // The keyed methods below share this pattern: an unknown key throws, while a known key
        // with a null clip only logs and returns.
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return null;
        }
        audioSource.Play();
        return audioSource.clip;
    }

    //key에 해당하는 사운드 일시정지
    //해당 키가 가진 AC는 바꿀 수 없음
    public void PauseAudioSource(string key)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        audioSource.Pause();
    }

    //index에 해당하는 BGM 재생
    public void PlayBGM(int index, float pitch)
    {
        // The index follows the order of AddBgmAudioClip calls. Mute is re-read from PlayerPrefs
        // on every play.
        AudioSource audioSource = _bgmAudioSourceList[index];
        audioSource.pitch = pitch;
        audioSource.volume = _bgmVolume;
        audioSource.mute = IsBgmMute();
        audioSource.Play();        
    }

    //index에 해당하는 BGM 재생
    public AudioSource PlayBgmWithFadeIn(int index, float duration)
    {
        BgmFadeInfo fadeInfo = new BgmFadeInfo();
        fadeInfo._bgmIndex = index;
        fadeInfo._duration = duration;
        // An index outside the list throws before this check. The check only skips a slot whose
        // source Unity reports as destroyed.
        if(_bgmAudioSourceList[index] != null)
        {
            // The string form of StartCoroutine takes a single argument, which is why index and
            // duration travel in one BgmFadeInfo.
            StartCoroutine("FadeInBgm", fadeInfo);            
        }

        return _bgmAudioSourceList[index];
    }

    IEnumerator FadeInBgm(BgmFadeInfo info)
    {
        float currTime = 0;
        AudioSource audioSrc = _bgmAudioSourceList[info._bgmIndex];
        audioSrc.volume = 0;
        audioSrc.Play();
        audioSrc.mute = PlayerPrefs.GetInt("IsBgmMute", 0) == 1 ? true : false;
        // Volume rises linearly from 0 to _bgmVolume. For example, with duration 2 and _bgmVolume
        // 1, volume is 0.25 after 0.5 s. A duration of 0 or less skips the loop.
        while (currTime < info._duration)
        {
            // Guards against the source being destroyed mid-fade, such as by RemoveBgmAudioClip.
            if (audioSrc != null)
            {
                audioSrc.volume = Mathf.Lerp(0.0f, _bgmVolume, currTime / info._duration);
            }
            currTime += Time.deltaTime;
            yield return null;
        }

        // The last step inside the loop stays below the target, so the exact volume is set here.
        if (audioSrc != null)
        {
            audioSrc.volume = _bgmVolume;
        }
    }

    //모든 BGM을 일시정지 pitch를 0으로 만든다 
    public void PauseBGM()
    {
        foreach (var audioSource in _bgmAudioSourceList)
        {
            // Pitch 0 halts playback without losing position. ResumeBGM then sets pitch 1, not any
            // pitch given earlier to PlayBGM.
            audioSource.pitch = 0;
        }
    }

    //모든 BGM 재생을 재개에 pitch를 원래대로 돌린다
    public void ResumeBGM()
    {
        foreach (var audioSource in _bgmAudioSourceList)
        {
            audioSource.pitch = 1;
        }
    }

    //모든 BGM 중지
    public void StopBGM()
    {
       foreach (var audioSource in _bgmAudioSourceList)
        {
            audioSource.Stop();
        }
    }



    //key에 해당하는 사운드 중지
    //해당 키가 가진 AC는 바꿀 수 없음
    public void StopAudioSource(string key)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        audioSource.Stop();
    }

    //key에 해당하는 사운드 정지여부
    //해당 키가 가진 AC는 바꿀 수 없음
    public bool GetIsAudioSourcePlaying(string key)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return false;
        }

        return audioSource.isPlaying;
    }

    //key에 해당하는 사운드 볼륨 변경함
    public void SetVolume(string key, float volume)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }
        audioSource.volume = volume;
    }

    //key에 해당하는 사운드 피치 변경함
    public void SetPitch(string key, float pitch)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }
        audioSource.pitch = pitch;
    }

    //key에 해당하는 사운드 루프설정
    public void SetLoop(string key, bool isLooping)
    {
        AudioSource audioSource = _audioSourceDictionary[key];
        if (audioSource.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }
        audioSource.loop = isLooping;
    }

    //리스너 볼륨 조절
    public void SetListenerVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    public void SetPauseListener(bool isPause)
    {
        // Pauses sources that follow the listener but not BGM sources, which ignore listener
        // pause.
        AudioListener.pause = isPause;
    }

    public AudioSource GetAudioSource(string key)
    {
        return _audioSourceDictionary[key];
    }

    public void Remove3DAudioClip(string keyname)
    {
        // Only unregisters the key and leaves the GameObject and its source in place. A missing
        // key is ignored.
        if (_audioSourceDictionary.ContainsKey(keyname) == true)
        {
            _audioSourceDictionary.Remove(keyname);
        }
    }

    private void OnDestroy()
    {
        // Clearing the static field lets GetSharedInstance build a new manager with new, empty
        // collections.
        _audioManager = null;
    }
}

/// <summary>
/// Carries index and duration together into FadeInBgm.
/// </summary>
class BgmFadeInfo
{
    public int _bgmIndex;
    public float _duration;
}
