using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects while they are on. Both flags are saved in PlayerPrefs and are on by
/// default.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; set; }

    /// <summary>
    /// One clip per SOUND value, in the enum's order.
    /// </summary>
    public List<AudioClip> ListSounds;

    public bool IsPlaySoundEffects { get; set; }
    public bool IsPlayBackgroundMusic { get; set; }

    private AudioSource EffectSource { get; set; }
    private AudioSource ChargingSource { get; set; }

    void Awake()
    {
        Instance = this;
        IsPlaySoundEffects = PlayerPrefs.GetInt("IsPlaySoundEffects", 1) > 0;
        IsPlayBackgroundMusic = PlayerPrefs.GetInt("IsPlayBackgroundMusic", 1) > 0;

        EffectSource = gameObject.AddComponent<AudioSource>();
        ChargingSource = gameObject.AddComponent<AudioSource>();
        // The charging sound loops until StopChargingSound.
        ChargingSource.loop = true;
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("IsPlaySoundEffects", IsPlaySoundEffects ? 1 : 0);
        PlayerPrefs.SetInt("IsPlayBackgroundMusic", IsPlayBackgroundMusic ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void Play(SOUND sound)
    {
        if (!IsPlaySoundEffects)
        {
            return;
        }

        AudioClip clip = ListSounds[(int)sound];
        if (sound == SOUND.CHARGING)
        {
            ChargingSource.clip = clip;
            ChargingSource.Play();
        }
        else
        {
            EffectSource.PlayOneShot(clip);
        }
    }

    public void StopChargingSound()
    {
        ChargingSource.Stop();
    }
}
