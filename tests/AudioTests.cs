/*
 * Drives the shared AudioManager through its public calls and checks the AudioSource fields,
 * listener volume and timings that follow. Each test starts with a fresh manager and both mute
 * flags cleared; effects are addressed by string key, music by the index of an added clip, and
 * timed tests run frames through Host until work settles or a limit passes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test has a new audio manager with nothing muted; Resources/beep.wav lasts 0.25 s.
/// </summary>
public class AudioTests
{
    readonly AudioManager _audio;

    public AudioTests()
    {
        // Destroying the old manager's object makes the next GetSharedInstance build a new one,
        // which reads the mute flags reset below.
        Object.Destroy(AudioManager.GetSharedInstance().gameObject);
        PlayerPrefs.SetInt("IsBgmMute", 0);
        PlayerPrefs.SetInt("IsSfxMute", 0);
        _audio = AudioManager.GetSharedInstance();
        Host.RunFrame();
    }

    [Fact]
    public void EffectsPlayByKey()
    {
        var parent = new GameObject("parent");
        parent.transform.position = new Vector3(0, 0, 7);

        Assert.Equal(0.25f, _audio.Add2DAudioClip("beep", "fx", 1).length);
        _audio.Add3DAudioClip("beep", "at", new Vector3(1, 2, 3), 1);
        var follow = _audio.Add3DAudioClip("beep", "follow", parent.transform, 1, 40);
        _audio.PlayAudioSource("fx");
        Assert.True(_audio.GetIsAudioSourcePlaying("fx"));
        _audio.PauseAudioSource("fx");
        Assert.False(_audio.GetIsAudioSourcePlaying("fx"));
        _audio.PlayAudioSource("at");
        _audio.StopAudioSource("at");
        _audio.SetVolume("fx", 0.5f);
        _audio.SetPitch("fx", 2);
        _audio.SetLoop("fx", true);
        // On the stopped "at" source, ChangeBGM is expected to turn looping on without starting
        // playback.
        _audio.ChangeBGM("beep", "at", true);

        var fx = _audio.GetAudioSource("fx");
        Assert.Equal((0.5f, 2f, true), (fx.volume, fx.pitch, fx.loop));
        Assert.False(_audio.GetIsAudioSourcePlaying("at"));
        Assert.Equal((3f, true), (_audio.GetAudioSource("at").transform.position.z, _audio.GetAudioSource("at").loop));
        Assert.Equal((7f, 40f, AudioRolloffMode.Linear), (follow.transform.position.z, follow.maxDistance, follow.rolloffMode));
        _audio.Remove3DAudioClip("follow");
        Assert.Throws<KeyNotFoundException>(() => _audio.GetAudioSource("follow"));
    }

    [Fact]
    public void MissingClipLogsAndUnknownKeyThrows()
    {
        // A missing clip gives null but still registers "none", which stays silent and at volume 1
        // despite SetVolume; a key never added throws KeyNotFoundException.
        Assert.Null(_audio.Add2DAudioClip("missing", "none", 1));

        Assert.Null(_audio.PlayAudioSource("none"));
        _audio.SetVolume("none", 0.5f);
        Assert.False(_audio.GetIsAudioSourcePlaying("none"));
        Assert.Equal(1f, _audio.GetAudioSource("none").volume);
        Assert.Throws<KeyNotFoundException>(() => _audio.PlayAudioSource("unknown"));
    }

    [Fact]
    public void MusicPlaysPausesResumesAndStops()
    {
        _audio.AddBgmAudioClip("beep");
        var second = _audio.AddBgmAudioClip("beep", true);

        _audio.PlayBGM(1, 1.5f);
        Assert.Equal((true, 1.5f, 1f, true), (second.isPlaying, second.pitch, second.volume, second.ignoreListenerVolume));
        // Pause is expected to zero the pitch and Resume to set it to 1, not the 1.5 it was played
        // at.
        _audio.PauseBGM();
        Assert.Equal(0f, second.pitch);
        _audio.ResumeBGM();
        Assert.Equal(1f, second.pitch);
        _audio.StopBGM();
        Assert.False(second.isPlaying);
        _audio.RemoveBgmAudioClip();
        // Uses == rather than Assert.Null, as a destroyed engine object equals null only through
        // that operator.
        Assert.True(second == null);
    }

    [Fact]
    public void MusicFadesInToTheMusicVolume()
    {
        _audio.SetBgmVolume(0.8f);
        var music = _audio.AddBgmAudioClip("beep");

        _audio.PlayBgmWithFadeIn(0, 0.5f);
        Assert.Equal((0f, true), (music.volume, music.isPlaying));
        // RunUntilIdle is expected to report false while the fade is still under way after 0.2 s,
        // and true once it has settled at 0.8.
        Assert.False(Host.RunUntilIdle(0.2f));
        Assert.InRange(music.volume, 0.1f, 0.7f);
        Assert.True(Host.RunUntilIdle(2));

        Assert.Equal(0.8f, music.volume);
    }

    [Fact]
    public void SavedSettingsApplyToLaterMusicAndNewManagers()
    {
        _audio.SetMute(true);
        var music = _audio.AddBgmAudioClip("beep");
        _audio.PlayBGM(0, 1);
        _audio.SetSfxMute(true);

        Assert.True(music.mute && _audio.IsBgmMute() && _audio.IsSfxMute());
        Assert.Equal(0f, AudioListener.volume);
        _audio.SetSfxVolume(0.5f);
        Assert.Equal(0.5f, AudioListener.volume);
        _audio.SetListenerVolume(0.7f);
        _audio.SetPauseListener(true);
        Assert.Equal((0.7f, true), (AudioListener.volume, AudioListener.pause));
        _audio.SetPauseListener(false);

        // A manager built after the old one is destroyed reads the saved SFX mute, so the listener
        // drops to 0; the last call unmutes so other test classes, which don't reset PlayerPrefs,
        // start unmuted.
        Object.Destroy(_audio.gameObject);
        AudioManager.GetSharedInstance();
        Host.RunFrame();
        Assert.Equal(0f, AudioListener.volume);
        AudioManager.GetSharedInstance().SetSfxMute(false);
    }

    [Fact]
    public void OneShotSoundsUseTheSharedSourceOrALiveObject()
    {
        _audio.PlaySimpleSound("beep", 0.4f, true);
        var shared = _audio.GetComponent<AudioSource>();
        Assert.Equal((0.4f, true, 1f), (shared.volume, shared.ignoreListenerVolume, shared.pitch));
        _audio.PlaySimpleSound(Resources.Load("beep") as AudioClip, 0.6f);
        Assert.Equal((0.6f, false), (shared.volume, shared.ignoreListenerVolume));

        var clock = Stopwatch.StartNew();
        _audio.PlaySimple3DSound("beep", Vector3.zero);

        // The 3D one-shot is expected to keep work pending for 1.25 to 2.5 s of real time, well
        // past the 0.25 s clip.
        Assert.True(Host.RunUntilIdle(3));
        Assert.InRange(clock.Elapsed.TotalSeconds, 1.25, 2.5);
    }
}
