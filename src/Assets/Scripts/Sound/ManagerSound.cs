/*
 * Plays one-shot sound effects and switches background music between a dialog source and a battle
 * source, cross-fading between them with coroutines. PlaySound is gated by GameOptions.flagSound,
 * and the music-starting methods return at once when GameOptions.musicVol is 0. The static
 * activeMusic value records which source is current. PlayGameMusic and StopGameMusic read it, and
 * the FadeTo methods both read and set it. A cross-fade starts two FadeAudio coroutines on this
 * component: one lowers the outgoing source to zero and stops it, and one raises the incoming
 * source to the shared volumeMusic level after a delay.
 */
using System.Collections;

using UnityEngine;

public class ManagerSound : MonoBehaviour
{

    /// <summary>
    /// Length in seconds of each fade, and also the base for the fade-in delays. For example, 3.5 -
    /// 1.05 = 2.45 s passes before battle music starts rising.
    /// </summary>
    private const float FADE_DURATION = 3.5f;

    public AudioSource audioMusicDialog;
    public AudioSource audioMusicBattle;
    public AudioSource audioSound;

    public AudioClip musicBattle1;
    public AudioClip musicBattle2;
    public AudioClip soundSlash;
    public AudioClip soundArrow;
    public AudioClip soundThunder;
    public AudioClip soundFire;
    public AudioClip soundHeal;
    public AudioClip soundBlow;
    public AudioClip soundSkull;
    public AudioClip soundSpear;
    public AudioClip soundCashRegister;
    public AudioClip soundStaffMissile;
    public AudioClip soundBewitch;
    public AudioClip soundBtnClick;
    public AudioClip soundExplode;
    public AudioClip soundDeath;
    public AudioClip soundAnimalGrowl;
    public AudioClip soundTeleport;
    public AudioClip soundWarCry;
    public AudioClip soundVanish;
    public AudioClip soundShield;
    public AudioClip soundFailure;


    /// <summary>
    /// Volume passed to every PlayOneShot call; nothing shown here changes it from 1.0.
    /// </summary>
    private float volumeSound = 1.0f;
    /// <summary>
    /// Target music level in the 0..1 range. Fades end at this level, and it is written by Start
    /// and SetVolumeMusic.
    /// </summary>
    private float volumeMusic = 1.0f;


    private static int MUSIC_DIALOG = 1;
    private static int MUSIC_BATTLE = 2;
    /// <summary>
    /// Static, so the current-music choice is shared by all instances and outlives this component;
    /// it starts as dialog music.
    /// </summary>
    private static int activeMusic = MUSIC_DIALOG;

    private void Start()
    {
        // Takes the battle source's configured volume as the music level before any fade reads
        // volumeMusic.
        volumeMusic = audioMusicBattle.volume;
    }

    /// <summary>
    /// Plays the clip matching a GameConfiguration sound code over audioSound; a code with no case
    /// falls through the switch and plays nothing.
    /// </summary>
    public void PlaySound(byte type)
    {
        if (!GameOptions.flagSound)
        {
            return;
        }

        switch (type)
        {
            case GameConfiguration.SOUND_SLASH: audioSound.PlayOneShot(soundSlash, volumeSound); break;
            case GameConfiguration.SOUND_ARROW: audioSound.PlayOneShot(soundArrow, volumeSound); break;
            case GameConfiguration.SOUND_THUNDER: audioSound.PlayOneShot(soundThunder, volumeSound); break;
            case GameConfiguration.SOUND_FIRE: audioSound.PlayOneShot(soundFire, volumeSound); break;
            case GameConfiguration.SOUND_HEAL: audioSound.PlayOneShot(soundHeal, volumeSound); break;
            case GameConfiguration.SOUND_BLOW: audioSound.PlayOneShot(soundBlow, volumeSound); break;
            case GameConfiguration.SOUND_SKULL: audioSound.PlayOneShot(soundSkull, volumeSound); break;
            case GameConfiguration.SOUND_SPEAR: audioSound.PlayOneShot(soundSpear, volumeSound); break;
            case GameConfiguration.SOUND_CASH_REGISTER: audioSound.PlayOneShot(soundCashRegister, volumeSound); break;
            case GameConfiguration.SOUND_STAFF_MISSILE: audioSound.PlayOneShot(soundStaffMissile, volumeSound); break;
            case GameConfiguration.SOUND_BEWITCH: audioSound.PlayOneShot(soundBewitch, volumeSound); break;
            case GameConfiguration.SOUND_BTN_CLICK: audioSound.PlayOneShot(soundBtnClick, volumeSound); break;
            case GameConfiguration.SOUND_EXPLODE: audioSound.PlayOneShot(soundExplode, volumeSound); break;
            case GameConfiguration.SOUND_DEATH: audioSound.PlayOneShot(soundDeath, volumeSound); break;
            case GameConfiguration.SOUND_ANIMAL_GROWL: audioSound.PlayOneShot(soundAnimalGrowl, volumeSound); break;
            case GameConfiguration.SOUND_TELEPORT: audioSound.PlayOneShot(soundTeleport, volumeSound); break;
            case GameConfiguration.SOUND_WAR_CRY: audioSound.PlayOneShot(soundWarCry, volumeSound); break;
            case GameConfiguration.SOUND_VANISH: audioSound.PlayOneShot(soundVanish, volumeSound); break;
            case GameConfiguration.SOUND_SHIELD: audioSound.PlayOneShot(soundShield, volumeSound); break;
            case GameConfiguration.SOUND_FAILURE: audioSound.PlayOneShot(soundFailure, volumeSound); break;
        }
    }

    /// <summary>
    /// Starts whichever source activeMusic names, without fading. For battle music a clip is picked
    /// on every call: a Randomizer result of 1 gives musicBattle1, and any other result gives
    /// musicBattle2.
    /// </summary>
    public void PlayGameMusic()
    {
        if (GameOptions.musicVol == 0)
        {
            return;
        }

        // Any exception raised while picking or starting the clip is caught and discarded.
        try
        {
            if (activeMusic == MUSIC_BATTLE)
            {
                if (Randomizer.getInt(1, 2) == 1)
                {
                    audioMusicBattle.clip = musicBattle1;
                }
                else
                {
                    audioMusicBattle.clip = musicBattle2;
                }
                audioMusicBattle.Play();
            }
            else if (activeMusic == MUSIC_DIALOG)
            {
                audioMusicDialog.Play();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Maps a 0..100 setting to the 0..1 range, so 75 becomes 0.75, and applies it to both music
    /// sources at once. A fade that has already passed its wait keeps the start and end values it
    /// read.
    /// </summary>
    public void SetVolumeMusic(int volume)
    {
        volumeMusic = volume / 100f;

        audioMusicBattle.volume = volumeMusic;
        audioMusicDialog.volume = volumeMusic;
    }


    /// <summary>
    /// Only changes which source later calls to PlayGameMusic, StopGameMusic and the FadeTo methods
    /// treat as current; no audio starts or stops.
    /// </summary>
    public void SetActiveDialogMusic()
    {
        activeMusic = MUSIC_DIALOG;
    }

    public void SetActiveBattleMusic()
    {
        activeMusic = MUSIC_BATTLE;
    }

    /// <summary>
    /// Stops the source activeMusic names, and any value other than battle stops the dialog source.
    /// Exceptions are swallowed as in PlayGameMusic.
    /// </summary>
    public void StopGameMusic()
    {
        try
        {
            if (activeMusic == MUSIC_BATTLE)
            {
                audioMusicBattle.Stop();
            }
            else
            {
                audioMusicDialog.Stop();
            }
        }
        catch
        {
        }
    }

    public bool IsBattleMusicActive()
    {
        return activeMusic == MUSIC_BATTLE;
    }
    /// <summary>
    /// Cross-fades from dialog to battle music, returning at once if music is off or battle music
    /// is already current. The battle clip is picked at random as in PlayGameMusic and started at
    /// volume 0. The dialog source then fades out over 3.5 s with no wait, while the battle fade-in
    /// waits 2.45 s before rising over 3.5 s.
    /// </summary>
    public void FadeToBattleMusic()
    {
        if (GameOptions.musicVol == 0)
        {
            return;
        }

        if (activeMusic == MUSIC_BATTLE)
        {
            return;
        }

        if (Randomizer.getInt(1, 2) == 1)
        {
            audioMusicBattle.clip = musicBattle1;
        }
        else
        {
            audioMusicBattle.clip = musicBattle2;
        }
        audioMusicBattle.volume = 0f;
        audioMusicBattle.Play();

        FadeOut(audioMusicDialog, FADE_DURATION, 0.0f);
        FadeIn(audioMusicBattle, FADE_DURATION, FADE_DURATION - 1.05f);

        // Set before either fade finishes, so IsBattleMusicActive reports battle right away and a
        // second call during the fade returns early.
        activeMusic = MUSIC_BATTLE;
    }

    /// <summary>
    /// Mirror of FadeToBattleMusic for dialog music, with a 1.75 s (3.5 - 1.75) delay before the
    /// dialog source rises. The clip already assigned to audioMusicDialog is reused rather than
    /// picked.
    /// </summary>
    public void FadeToDialogMusic()
    {
        if (GameOptions.musicVol == 0)
        {
            return;
        }

        if (activeMusic == MUSIC_DIALOG)
        {
            return;
        }

        audioMusicDialog.volume = 0f;
        audioMusicDialog.Play();

        FadeOut(audioMusicBattle, FADE_DURATION, 0.0f);
        FadeIn(audioMusicDialog, FADE_DURATION, FADE_DURATION - 1.75f);

        activeMusic = MUSIC_DIALOG;
    }


    /// <summary>
    /// Runs as a coroutine on this MonoBehaviour, so the fade halts if its GameObject is
    /// deactivated or the component destroyed.
    /// </summary>
    public void FadeOut(AudioSource audioSource, float fadeDuration, float waitDuration)
    {
        StartCoroutine(FadeAudio(Fade.Out, audioSource, fadeDuration, waitDuration));
    }

    public void FadeIn(AudioSource audioSource, float fadeDuration, float waitDuration)
    {
        StartCoroutine(FadeAudio(Fade.In, audioSource, fadeDuration, waitDuration));
    }

    public enum Fade { In, Out }

    /// <summary>
    /// Custom implementation to fade in or out the volume of an 
    /// audiosource with the specified waiting time(s) and duration(s)
    /// </summary>
    private IEnumerator FadeAudio(Fade fadeType, AudioSource audioSource, float fadeDuration, float waitDuration)
    {
        // The wait comes first, so start and end below use volumeMusic as it stands when the wait
        // ends.
        yield return new WaitForSeconds(waitDuration);

        if (fadeType == Fade.In)
        {
            // For a fade-in the source is reset to silence and Play is called here, after the
            // wait; Play starts the assigned clip from its beginning.
            audioSource.volume = 0f;
            audioSource.Play();
        }

        float start = (fadeType == Fade.In) ? 0f : volumeMusic;
        float end = (fadeType == Fade.In) ? volumeMusic : 0f;
        float t = 0f;
        // t runs from 0 to 1 over fadeDuration seconds. At 3.5 s the step is about 0.286 per
        // second, roughly 0.0048 per frame at 60 fps, so the loop lasts about 210 frames.
        float step = 1f / fadeDuration;

        // Mathf.Lerp clamps t to 0..1, so on the last pass, where t overshoots 1, the volume lands
        // exactly on end.
        while (t <= 1.0f)
        {
            t += step * Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, end, t);
            // Yielding a plain value resumes the coroutine on the next frame, the same as yield
            // return null.
            yield return true;
        }

        // Only fade-outs stop the source; a faded-in source keeps playing at volumeMusic.
        if (fadeType == Fade.Out)
        {
            audioSource.Stop();
        }
    }
}
