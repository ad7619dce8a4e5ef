/*
 * Plays the game's FMOD audio from one persistent singleton. Awake keeps the first instance and
 * caches the music and SFX buses, and Start marks the object to survive scene loads. One-shot
 * sounds go through RuntimeManager.PlayOneShot. The map-movement loop, the slide loop and the
 * three music tracks are event instances: they are created and started on demand, then stopped
 * with fade-out, released and cleared. musicToPlay and musicPlays tell StartMusic which track to
 * create and StopMusic which to stop; a music stop that finds no live handle cuts the whole music
 * bus instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD;
using FMOD.Studio;

public class SoundManager : MonoBehaviour
{
    // Singleton instance
    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // The first SoundManager to wake becomes the instance; a later one destroys its own
        // GameObject, so callers reach only the first through Instance.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Bus handles are fetched once here and reused by MuteMusic and MuteSFX; the flags below
        // record that they are already loaded.
        musicBus = RuntimeManager.GetBus("bus:/MUSIC");
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
        busmloaded = 1;
        bussloaded = 1;
    }

    private void Start()
    {
        // Keeps the manager, and with it any looping or music instances it holds, alive across
        // scene changes.
        DontDestroyOnLoad(gameObject);
    }

    // Sound events
    [EventRef]
    public string s_ui_button;
    [EventRef]
    public string s_player_jump1;
    [EventRef]
    public string s_player_jump2;
    [EventRef]
    public string s_collect_carrot;
    [EventRef]
    public string s_collect_star;
    [EventRef]
    public string s_collect_coin;
    [EventRef]
    public string s_animation_cage;
    [EventRef]
    public string s_player_death;
    [EventRef]
    public string s_level_end;
    [EventRef]
    public string s_enemy_death;
    [EventRef]
    public string s_counter_coin;
    [EventRef]
    public string s_drop_counter_coin;
    [EventRef]
    public string s_counter_icon;
    [EventRef]
    public string s_drop_counter_icon;
    /// <summary>
    /// The three music event paths feed StartMusic cases 0 (menu), 1 (maps) and 2 (gameplay), and
    /// the matching Start*Music methods.
    /// </summary>
    [EventRef]
    public string m_music_menu;
    [EventRef]
    public string m_music_maps;
    [EventRef]
    public string m_music_gameplay;
    [EventRef]
    public string s_scene_transition_in;
    [EventRef]
    public string s_scene_transition_out;
    [EventRef]
    public string s_scene_transition2_in;
    [EventRef]
    public string s_scene_transition2_out;
    [EventRef]
    public string s_player_turn;
    [EventRef]
    public string s_checkpoint;
    [EventRef]
    public string s_tutorial_sign;
    [EventRef]
    public string s_portal;
    [EventRef]
    public string s_spring;
    [EventRef]
    public string s_lever;
    [EventRef]
    public string s_ui_stars_fill_up;
    [EventRef]
    public string s_bumper;
    [EventRef]
    public string s_map_pickLevel;
    [EventRef]
    public string s_player_movement_map;
    [EventRef]
    public string s_player_slide;

    private FMOD.Studio.EventInstance BunnyMovement;
    private FMOD.Studio.EventInstance BunnyMovementMap;
    private FMOD.Studio.EventInstance BunnySlide;

    private FMOD.Studio.EventInstance Music_intro;
    private FMOD.Studio.EventInstance Music_map;
    private FMOD.Studio.EventInstance Music_stageI;

    /// <summary>
    /// -1 means no track has been started. Start methods set it to 0, 1 or 2, and StopMusic reads
    /// it but never resets it, so it keeps naming the last track started.
    /// </summary>
    [HideInInspector]
    public int musicPlays = -1;
    /// <summary>
    /// Callers set this before StartMusic; -1 or any value outside 0 to 2 makes StartMusic do
    /// nothing.
    /// </summary>
    [HideInInspector]
    public int musicToPlay = -1;

    private bool movementSoundON = false;
    /// <summary>
    /// True from the moment the map loop is created until a stop that finds it PLAYING or STARTING;
    /// while true, StartBunnyMovementSound_Map will not create another instance.
    /// </summary>
    private bool movementMapSoundON = false;
    private bool slideSoundON = false;
    /// <summary>
    /// Gate for the second jump sound. BunnyJumpSound clears it and a coroutine sets it again 0.1 s
    /// later.
    /// </summary>
    private bool jump2SoundActive = true;

    /// <summary>
    /// 0 means the bus handle still has to be fetched; Awake sets both flags to 1, so the mute
    /// methods normally use the buses cached there.
    /// </summary>
    private int busmloaded;
    private int bussloaded;

    FMOD.Studio.Bus musicBus;
    FMOD.Studio.Bus sfxBus;

    // SFX methods

    public void ButtonSound()
    {
        // Every one-shot in this class is placed at the manager's own position, not at the object
        // that caused the sound.
        RuntimeManager.PlayOneShot(s_ui_button, this.transform.position);
    }

    public void BunnyJumpSound()
    {
        RuntimeManager.PlayOneShot(s_player_jump1, this.transform.position);
        // Example: jump at t = 0 and BunnyJump2Sound at t = 0.05 is silent, but at t = 0.15 it
        // plays. Each call starts its own coroutine, so the flag turns true 0.1 s after the
        // earliest pending call.
        jump2SoundActive = false;
        StartCoroutine(SetJump2SoundActive());
    }

    private IEnumerator SetJump2SoundActive()
    {
        yield return new WaitForSeconds(0.1f);
        jump2SoundActive = true;
    }

    public void BunnyJump2Sound()
    {
        // When the gate is closed the call is dropped, not queued for later.
        if (jump2SoundActive)
        {
            RuntimeManager.PlayOneShot(s_player_jump2, this.transform.position);
        }
    }

    public void CollectCarrotSound()
    {
        RuntimeManager.PlayOneShot(s_collect_carrot, this.transform.position);
    }

    public void CollectCoinSound()
    {
        RuntimeManager.PlayOneShot(s_collect_coin, this.transform.position);
    }

    public void CollectStarSound()
    {
        RuntimeManager.PlayOneShot(s_collect_star, this.transform.position);
    }

    public void CageAnimSound()
    {
        RuntimeManager.PlayOneShot(s_animation_cage, this.transform.position);
    }

    public void BunnyDeathSound()
    {
        RuntimeManager.PlayOneShot(s_player_death, this.transform.position);
    }

    public void LevelFinishSound()
    {
        RuntimeManager.PlayOneShot(s_level_end, this.transform.position);
    }

    public void EnemyKillSound()
    {
        RuntimeManager.PlayOneShot(s_enemy_death, this.transform.position);
    }

    public void CoinsAddSound()
    {
        RuntimeManager.PlayOneShot(s_counter_coin, this.transform.position);
    }

    public void CoinsDropSound()
    {
        RuntimeManager.PlayOneShot(s_drop_counter_coin, this.transform.position);
    }

    public void OtherIconAddSound()
    {
        RuntimeManager.PlayOneShot(s_counter_icon, this.transform.position);
    }

    public void OtherIconDropSound()
    {
        RuntimeManager.PlayOneShot(s_drop_counter_icon, this.transform.position);
    }

    public void SceneTransitionInSound()
    {
        RuntimeManager.PlayOneShot(s_scene_transition_in, this.transform.position);
    }

    public void SceneTransitionOutSound()
    {
        RuntimeManager.PlayOneShot(s_scene_transition_out, this.transform.position);
    }

    public void SceneTransition2InSound()
    {
        RuntimeManager.PlayOneShot(s_scene_transition2_in, this.transform.position);
    }

    public void SceneTransition2OutSound()
    {
        RuntimeManager.PlayOneShot(s_scene_transition2_out, this.transform.position);
    }

    public void BunnyTurnSound()
    {
        RuntimeManager.PlayOneShot(s_player_turn, this.transform.position);
    }

    public void CheckpointSound()
    {
        RuntimeManager.PlayOneShot(s_checkpoint, this.transform.position);
    }

    public void TutorialSignSound()
    {
        RuntimeManager.PlayOneShot(s_tutorial_sign, this.transform.position);
    }

    public void PortalSound()
    {
        RuntimeManager.PlayOneShot(s_portal, this.transform.position);
    }

    public void SpringSound()
    {
        RuntimeManager.PlayOneShot(s_spring, this.transform.position);
    }

    public void BumperSound()
    {
        RuntimeManager.PlayOneShot(s_bumper, this.transform.position);
    }

    public void LeverSound()
    {
        RuntimeManager.PlayOneShot(s_lever, this.transform.position);
    }

    public void StarsFillUpSound()
    {
        RuntimeManager.PlayOneShot(s_ui_stars_fill_up, this.transform.position);
    }

    public void PickLevel()
    {
        RuntimeManager.PlayOneShot(s_map_pickLevel, this.transform.position);
    }

    public void StartBunnyMovementSound_Map()
    {
        // The flag keeps repeated calls, for example every frame of movement, from stacking new
        // instances of the loop.
        if (movementMapSoundON == false)
        {
            movementMapSoundON = true;
            BunnyMovementMap = RuntimeManager.CreateInstance(s_player_movement_map);
            BunnyMovementMap.start();
        }
    }

    /// <summary>
    /// Acts only on a valid handle in the PLAYING or STARTING state. An already-stopped instance is
    /// left alone and the flag stays set, so Start will not create a replacement.
    /// </summary>
    public void StopBunnyMovementSound_Map()
    {
        FMOD.Studio.PLAYBACK_STATE state;
        if (BunnyMovementMap.isValid())
        {
            BunnyMovementMap.getPlaybackState(out state);
            if (state == PLAYBACK_STATE.PLAYING || state == PLAYBACK_STATE.STARTING)
            {
                // ALLOWFADEOUT lets the event fade; release frees it once it has finished, and
                // clearHandle makes isValid false, so a repeated stop does nothing.
                BunnyMovementMap.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                BunnyMovementMap.release();
                BunnyMovementMap.clearHandle();
                movementMapSoundON = false;
            }
        }
    }

    public void StartBunnySlideSound()
    {
        // Same guard as the map loop: while slideSoundON is true, no second slide instance is
        // created.
        if (slideSoundON == false)
        {
            slideSoundON = true;
            BunnySlide = RuntimeManager.CreateInstance(s_player_slide);
            BunnySlide.start();
        }
    }

    public void StopBunnySlideSound()
    {
        FMOD.Studio.PLAYBACK_STATE state;
        if (BunnySlide.isValid())
        {
            BunnySlide.getPlaybackState(out state);
            // Only a playing or starting slide is stopped; in any other state the handle and
            // slideSoundON are left as they are.
            if (state == PLAYBACK_STATE.PLAYING || state == PLAYBACK_STATE.STARTING)
            {
                BunnySlide.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                BunnySlide.release();
                BunnySlide.clearHandle();
                slideSoundON = false;
            }
        }
    }

    /////////////// MUSIC METHODS

    public float musicStartDelay = 0.1f;

    public void StartIntroMusic()
    {
        // Each call creates a new instance and overwrites the field, so only the newest intro
        // instance can be stopped through it.
        musicPlays = 0;
        Music_intro = RuntimeManager.CreateInstance(m_music_menu);
        Music_intro.start();
    }

    public void StartMapMusic()
    {
        musicPlays = 1;
        Music_map = RuntimeManager.CreateInstance(m_music_maps);
        Music_map.start();
    }

    public void StartStageMusic()
    {
        musicPlays = 2;
        Music_stageI = RuntimeManager.CreateInstance(m_music_gameplay);
        Music_stageI.start();
    }

    /// <summary>
    /// If the handle is invalid (never started, or already cleared), every event on the music bus
    /// is cut immediately; SFX and the movement loops play on.
    /// </summary>
    public void StopIntroMusic()
    {
        FMOD.Studio.PLAYBACK_STATE m_state;
        if (Music_intro.isValid())
        {
            Music_intro.getPlaybackState(out m_state);
            // Only PLAYING is checked here. An instance that is still STARTING, or already
            // stopped, is kept untouched with its handle.
            if (m_state == PLAYBACK_STATE.PLAYING)
            {
                Music_intro.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                Music_intro.release();
                Music_intro.clearHandle();
            }
        }
        else
        {
            StopAllEvents();
        }
    }

    public void StopMapMusic()
    {
        FMOD.Studio.PLAYBACK_STATE m_state;
        if (Music_map.isValid())
        {
            // Same rules as StopIntroMusic: stop and release only while PLAYING, and cut the music
            // bus when the handle is invalid.
            Music_map.getPlaybackState(out m_state);
            if (m_state == PLAYBACK_STATE.PLAYING)
            {
                Music_map.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                Music_map.release();
                Music_map.clearHandle();
            }
        }
        else
        {
            StopAllEvents();
        }
    }

    public void StopStageIMusic()
    {
        FMOD.Studio.PLAYBACK_STATE m_state;
        if (Music_stageI.isValid())
        {
            // Same rules as StopIntroMusic, applied to the gameplay track.
            Music_stageI.getPlaybackState(out m_state);
            if (m_state == PLAYBACK_STATE.PLAYING)
            {
                Music_stageI.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                Music_stageI.release();
                Music_stageI.clearHandle();
            }
        }
        else
        {
            StopAllEvents();
        }
    }

    ///////////////// NEW MUSIC METHODS

    public void StartMusic()
    {
        // Example: musicToPlay = 1 sets musicPlays to 1 and starts the maps track, so a later
        // StopMusic stops that track.
        switch (musicToPlay)
        {
            case 0:
                musicPlays = 0;
                Music_intro = RuntimeManager.CreateInstance(m_music_menu);
                Music_intro.start();
                break;
            case 1:
                musicPlays = 1;
                Music_map = RuntimeManager.CreateInstance(m_music_maps);
                Music_map.start();
                break;
            case 2:
                musicPlays = 2;
                Music_stageI = RuntimeManager.CreateInstance(m_music_gameplay);
                Music_stageI.start();
                break;
            default:
                break;
        }
    }

    public void StopMusic()
    {
        FMOD.Studio.PLAYBACK_STATE mi_state;
        FMOD.Studio.PLAYBACK_STATE mm_state;
        FMOD.Studio.PLAYBACK_STATE ms1_state;

        // Because musicPlays is not reset, a second StopMusic finds the handle already cleared.
        // Example: musicPlays = 2, the first call fades out the stage track, and the second takes
        // the else branch and stops every music-bus event at once.
        switch (musicPlays)
        {
            case 0:
                if (Music_intro.isValid())
                {
                    Music_intro.getPlaybackState(out mi_state);

                    // A handle that is valid but not PLAYING is neither stopped nor cleared.
                    if (mi_state == PLAYBACK_STATE.PLAYING)
                    {
                        Music_intro.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        Music_intro.release();
                        Music_intro.clearHandle();
                    }
                }
                else
                {
                    StopAllEvents();
                }
                break;
            case 1:
                if (Music_map.isValid())
                {
                    Music_map.getPlaybackState(out mm_state);
                    if (mm_state == PLAYBACK_STATE.PLAYING)
                    {
                        Music_map.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        Music_map.release();
                        Music_map.clearHandle();
                    }
                }
                else
                {
                    StopAllEvents();
                }
                break;
            case 2:
                if (Music_stageI.isValid())
                {
                    Music_stageI.getPlaybackState(out ms1_state);
                    if (ms1_state == PLAYBACK_STATE.PLAYING)
                    {
                        Music_stageI.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        Music_stageI.release();
                        Music_stageI.clearHandle();
                    }
                }
                else
                {
                    StopAllEvents();
                }
                break;
            default:
                break;
        }
    }

    private void StopAllEvents()
    {
        // Only the music bus: a music handle that is lost leaves SFX and loops alone. IMMEDIATE skips
        // any fade-out.
        FMOD.Studio.Bus bus = RuntimeManager.GetBus("bus:/MUSIC");
        bus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    public void MuteMusic(bool _mute)
    {
        // Mute state is set on the bus, so it covers every music event routed there, including
        // tracks started after the call.
        if (busmloaded == 0)
        {
            musicBus = RuntimeManager.GetBus("bus:/MUSIC");
            busmloaded = 1;
        }
        musicBus.setMute(_mute);
    }

    public void MuteSFX(bool _mute)
    {
        // Same pattern for the SFX bus; muting it leaves the music bus untouched.
        if (bussloaded == 0)
        {
            sfxBus = RuntimeManager.GetBus("bus:/SFX");
            bussloaded = 1;
        }
        sfxBus.setMute(_mute);
    }
}
