/*
 * Plays game audio through one background AudioSource and a growing pool of AudioSources, so sound
 * effects can overlap. A static Instance, set in Awake, gives other scripts access to it. The clip
 * fields are assigned in the Inspector, and callers pass them into the Play methods. Music volume
 * is applied through the MusicVolume property. SoundVolume is copied onto each effect source only
 * when that source starts playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public float MusicVolume
    {
        get { return _musicVolume; }
        // Setting the value also pushes it to the background source at once, so a change takes
        // effect on a track that is already playing.
        set
        {
            _musicVolume = value;
            ChangeVolume();
        }
    }

    private void Awake()
    {
        Instance = this;
        // Assigning through the property rather than the field makes the starting value of 1 reach
        // the background source.
        MusicVolume = 1f;
        SoundVolume = 1f;
    }

    public void ChangeVolume()
    {
        _backgroundSource.volume = MusicVolume;
    }

    public void PlayBackgroundMusic(AudioClip clip, bool isloop = true)
    {
        _backgroundSource.loop = isloop;
        _backgroundSource.clip = clip;
        _backgroundSource.volume = MusicVolume;
        _backgroundSource.Play();
    }

    public void StopBackgroundMusic()
    {
        _backgroundSource.Stop();
    }

    /// <summary>
    /// Reuses the first source in the pool that is not playing. The pool grows only when every
    /// source is busy.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip)
    {
        // _index is a scan cursor that is reset on every call, so it carries no meaning between
        // calls.
        _index = 0;
        while (_index < _sources.Count)
        {
            if (!_sources[_index].isPlaying)
            {
                _sources[_index].volume = SoundVolume;
                _sources[_index].clip = clip;
                _sources[_index].Play();
                return;
            }

            _index++;
        }

        // The new source is not playing, so the recursive call stops at it. For example, with
        // three busy sources the new one becomes index 3 and the pool then holds four.
        _sources.Add(gameObject.AddComponent<AudioSource>());
        PlaySoundEffect(clip);
    }

    public bool IsSound;

    public bool IsMusic;

    public float SoundVolume;

    public AudioClip GameBgClip;

    public AudioClip Baloon;

    public AudioClip BirdStone;

    public AudioClip BlockDestroyed;

    public AudioClip BossMussic;

    public AudioClip Boss1Wakl;

    public AudioClip Boss2Ground;

    public AudioClip Boss2Jump;

    public AudioClip Boss2StartFight;

    public AudioClip Boss2Walk;

    public AudioClip Boss5Sound;

    public AudioClip Boss6Attack;

    public AudioClip Boss7Catch;

    public AudioClip Boss7Shot;

    public AudioClip Catus;

    public AudioClip CastleMusic;

    public AudioClip Click;

    public AudioClip CloudBonus;

    public AudioClip Coin;

    public AudioClip Diamond;

    public AudioClip EnemyKilled;

    public AudioClip EnemyStomp;

    public AudioClip Explosion;

    public AudioClip FallingBlock;

    public AudioClip Fireball;

    public AudioClip FlagDown;

    public AudioClip Flying_fish;

    public AudioClip Gameover;

    public AudioClip Ghost;

    public AudioClip HighScore;

    public AudioClip HitBlock;

    public AudioClip IceBlock;

    public AudioClip Jump;

    public AudioClip JumpWater;

    public AudioClip KillByBullet;

    public AudioClip LevelClear;

    public AudioClip MushroomApper;

    public AudioClip MushroomCatch;

    public AudioClip PipeEnter;

    public AudioClip PlayerDecrese;

    public AudioClip RunningTime;

    public AudioClip Shot;

    public AudioClip SlidingBounce;

    public AudioClip SnowMan;

    public AudioClip StarBonus;

    public AudioClip Trampoline;

    public AudioClip Trampoline_Jump;

    public AudioClip UndergroundBonus;

    public AudioClip WaterBonus;

    public AudioClip World1Music;

    public AudioClip LevelComplete;

    public AudioClip NotifySound;

    [SerializeField] private AudioSource _backgroundSource;

    private float _musicVolume;

    [SerializeField] private List<AudioSource> _sources;

    private int _index;
}
