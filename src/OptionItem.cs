/*
 * Check box for sound effects or background music: it reads the current setting at start and
 * writes each toggle back to SoundManager.
 */
using UnityEngine;

public class OptionItem : MonoBehaviour {

    public OptionType Type;
    public UISprite Check;

    public bool IsChecked
    {
        get; set;
    }

    void Start()
    {
        if(Type == OptionType.SOUND_EFFECT)
        {
            OnCheck(SoundManager.Instance.IsPlaySoundEffects);
        }
        else if (Type == OptionType.BACKGROUND_MUSIC)
        {
            OnCheck(SoundManager.Instance.IsPlayBackgroundMusic);
        }
    }

    void OnClick()
    {
        OnCheck(!IsChecked);
    }

    /// <summary>
    /// Updates the sprite, then saves the matching SoundManager flag; music changes also call
    /// UpdateMusic so playback follows at once. Start uses this too, so the current value is saved
    /// again on load.
    /// </summary>
    public void OnCheck(bool is_checked)
    {
        IsChecked = is_checked;

        Check.spriteName = IsChecked == true ? "check" : "uncheck";

        if(Type == OptionType.SOUND_EFFECT)
        {
            SoundManager.Instance.IsPlaySoundEffects = IsChecked;
            SoundManager.Instance.SaveData();
        }
        else if(Type == OptionType.BACKGROUND_MUSIC)
        {
            SoundManager.Instance.IsPlayBackgroundMusic = IsChecked;
            SoundManager.Instance.SaveData();

            BackgroundMusicManager.Instance.UpdateMusic();
        }
    }
}
