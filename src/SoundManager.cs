/*
 * Plays the battle's sounds: the boss and enemy sounds on the source the caller passes, the coin, item
 * and level-up sounds on its own source, and the music on audio_BG. The sound and music switches and
 * loudness are kept in PlayerPrefs, so the settings hold across scenes and restarts.
 */
using UnityEngine;

/// <summary>
/// Named by IAPControl's using directive; the sound classes themselves are global.
/// </summary>
namespace Sound
{
}

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers must not use it before this object has woken; a second SoundManager
    /// replaces the first.
    /// </summary>
    public static SoundManager instance;

    public AudioSource audio_BG;
    [SerializeField] AudioSource m_AudioSource;
    [SerializeField] AudioClip audioBufAttack, audioBufDash, audioBufDie, audioBufSkill2, audioBufStartSkill2, audioBufStartThrow;
    [SerializeField] AudioClip audioBufThrow, audioBufStoneGrounded, audioEnemyArrow, audioEnemyExplosion, audioEnemyShield, audioHecAttack;
    [SerializeField] AudioClip audioHecBorn, audioHecDie, audioHecEndJump, audioHecStartJump, audioCoin, audioGetItem, audioLevelUp;

    /// <summary>
    /// An unset key reads as 1, so sound starts on for a new player; any stored value other than 1
    /// reads as off. Each get reads PlayerPrefs again and each set writes at once, so no copy is
    /// cached here.
    /// </summary>
    public static bool isSoundOn
    {
        get { return PlayerPrefs.GetInt("sound_on", 1) == 1; }
        set { PlayerPrefs.SetInt("sound_on", value ? 1 : 0); }
    }

    /// <summary>
    /// Same rule as isSoundOn: on until turned off, stored as 1 or 0.
    /// </summary>
    public static bool isMusicOn
    {
        get { return PlayerPrefs.GetInt("music_on", 1) == 1; }
        set { PlayerPrefs.SetInt("music_on", value ? 1 : 0); }
    }

    /// <summary>
    /// An unset key reads as full loudness 1; the setter stores the value as given, with no
    /// clamping in this code.
    /// </summary>
    public static float loudnessSound
    {
        get { return PlayerPrefs.GetFloat("loudness_sound", 1f); }
        set { PlayerPrefs.SetFloat("loudness_sound", value); }
    }

    public static float loudnessMusic
    {
        get { return PlayerPrefs.GetFloat("loudness_music", 1f); }
        set { PlayerPrefs.SetFloat("loudness_music", value); }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The music starts as soon as this object starts; the shown code does not read isMusicOn or
    /// loudnessMusic here.
    /// </summary>
    void Start()
    {
        audio_BG.Play();
    }

    /// <summary>
    /// PlayOneShot layers the clip over whatever the source is already playing, so quick repeated
    /// hits overlap instead of cutting each other off. The source comes from the caller, so the
    /// sound is heard from that object.
    /// </summary>
    public void BufPlayAttack(AudioSource source)
    {
        source.PlayOneShot(audioBufAttack);
    }

    public void BufPlayDash(AudioSource source)
    {
        source.PlayOneShot(audioBufDash);
    }

    public void BufPlayDie(AudioSource source)
    {
        source.PlayOneShot(audioBufDie);
    }

    public void BufPlaySkill2(AudioSource source)
    {
        source.PlayOneShot(audioBufSkill2);
    }

    public void BufPlayStartSkill2(AudioSource source)
    {
        source.PlayOneShot(audioBufStartSkill2);
    }

    public void BufPlayStartThrow(AudioSource source)
    {
        source.PlayOneShot(audioBufStartThrow);
    }

    public void BufPlayThrow(AudioSource source)
    {
        source.PlayOneShot(audioBufThrow);
    }

    public void BufStoneGrounded(AudioSource source)
    {
        source.PlayOneShot(audioBufStoneGrounded);
    }

    public void EnemyPlayArrow(AudioSource source)
    {
        source.PlayOneShot(audioEnemyArrow);
    }

    public void EnemyPlayExplosion(AudioSource source)
    {
        source.PlayOneShot(audioEnemyExplosion);
    }

    public void EnemyPlayShield(AudioSource source)
    {
        source.PlayOneShot(audioEnemyShield);
    }

    public void HecPlayAttack(AudioSource source)
    {
        source.PlayOneShot(audioHecAttack);
    }

    public void HecPlayBorn(AudioSource source)
    {
        source.PlayOneShot(audioHecBorn);
    }

    public void HecPlayDie(AudioSource source)
    {
        source.PlayOneShot(audioHecDie);
    }

    public void HecPlayEndJump(AudioSource source)
    {
        source.PlayOneShot(audioHecEndJump);
    }

    public void HecPlayStartJump(AudioSource source)
    {
        source.PlayOneShot(audioHecStartJump);
    }

    /// <summary>
    /// Coin, item and level-up sounds share this manager's own source, so they play the same way
    /// wherever the coin or item was.
    /// </summary>
    public void PlayCoin()
    {
        m_AudioSource.PlayOneShot(audioCoin);
    }

    public void PlayGetItem()
    {
        m_AudioSource.PlayOneShot(audioGetItem);
    }

    public void PlayLevelUp()
    {
        m_AudioSource.PlayOneShot(audioLevelUp);
    }
}
