/*
 * Plays background music and sound effects through two AudioSources handed over in a Config,
 * looking clips up by name in two dictionaries, so Init must run before any other call. Music
 * loops on one source while effects fire as one-shots on the other. Two flags gate playback: mute
 * stops both sources, and tempMute pauses music and stops effects. Every Play method returns early
 * while either flag is set, and the Enum overloads use the member's name as the dictionary key.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AudioMgr
{
    /// <summary>
    /// Shared out-slot for the dictionary lookups in GetSeClip and GetBgmClip.
    /// </summary>
    private AudioClip _temp;
    #region 本体

    private AudioSource bgmAs, seAs;
    private Dictionary<string, AudioClip> bgmClips, seClips;
    private bool _mute, _tempMute;

    public bool mute
    {
        get { return _mute; }
        set
        {
            // Unmuting resumes the current music clip, which still stays silent if tempMute is
            // set.
            _mute = value;
            if (value)
                StopAll();
            else
                PlayBgm();
        }
    }
    public bool tempMute
    {
        set
        {
            if (_tempMute == value) return;
            _tempMute = value;
            // While muted, both sources are already stopped, so there is nothing to pause or
            // resume.
            if (_mute) return;
            if (value)
                PauseAll();
            else
                PlayBgm();
        }
    }    

    public void Init(Config cfg)
    {
        bgmAs = cfg.bgmAs;
        seAs = cfg.seAs;
        bgmClips = cfg.bgmClips;
        seClips = cfg.seClips;
        bgmAs.playOnAwake = false;
        seAs.playOnAwake = false;
        bgmAs.loop = true;
    }
    #endregion
    private AudioClip GetSeClip(string name)
    {
        if (!seClips.TryGetValue(name, out _temp)) return null;
        return _temp;
    }

    private AudioClip GetBgmClip(string name)
    {
        if (!bgmClips.TryGetValue(name, out _temp)) return null;
        return _temp;
    }

    public void PlaySe(Enum e)
    {
        if (_mute || _tempMute) return;
        PlaySe(e.ToString());
    }
    public void PlaySe(string name)
    {
        if (_mute || _tempMute) return;
        seAs.PlayOneShot(GetSeClip(name));
    }

    public void PlayBgm()
    {
        if (_mute || _tempMute) return;
        if (bgmAs.clip != null) bgmAs.Play();
    }
    public void PlayBgm(Enum e)
    {
        if (_mute || _tempMute) return;
        PlayBgm(e.ToString());
    }
    public void PlayBgm(string name)
    {
        if (_mute || _tempMute) return;
        bgmAs.Stop();
        bgmAs.clip = GetBgmClip(name);
        bgmAs.Play();
    }

    public void PauseBgm()
    {
        bgmAs.Pause();
    }

    public void StopBgm()
    {
        bgmAs.Stop();
    }

    public void PauseAll()
    {
        seAs.Stop();
        bgmAs.Pause();

    }
    public void StopAll()
    {
        seAs.Stop();
        bgmAs.Stop();
    }
    public class Config
    {
        public AudioSource bgmAs, seAs;
        public Dictionary<string, AudioClip> bgmClips, seClips;
    }
}
