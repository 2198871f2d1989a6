/*
 * Fades background music out, jumps to a random point in the clip, then fades it back in up to
 * NGUI's sound volume. FadeTime runs from -FADE_TIME up to FADE_TIME: negative values are the
 * fade-out and positive values the fade-in. UpdateMusic starts this cycle when SoundManager allows
 * music, and otherwise stops fading and silences the source at once.
 */
using UnityEngine;

public class BackgroundMusicManager : MonoBehaviour
{
	public static BackgroundMusicManager Instance;

    AudioSource AudioSource { get; set; }

    bool IsFading = false;
    float FadeTime = 2f;
    float FADE_TIME = 2f;

    void Awake()
    {
        Instance = this;
        AudioSource = GetComponent<AudioSource>();
        AudioSource.volume = 0;
        FadeTime = 0;
    }

    public void UpdateMusic()
    {
        if (SoundManager.Instance.IsPlayBackgroundMusic) 
        {
            IsFading = true;
            FadeTime = -FADE_TIME;
        }
        else
        {
            IsFading = false;
            FadeTime = 0;
            AudioSource.volume = 0;
        }
    }

    void Update()
    {
        if (IsFading)
        {
            FadeTime += Time.deltaTime;
            // The frame that crosses 0 still belongs to the fade-out: its lerp reaches 0 there.
            if (FadeTime - Time.deltaTime < 0)
            {
                // With FADE_TIME 2 and FadeTime -1.5, t is 0.25 and volume is 75% of soundVolume;
                // at FadeTime 0, t is 1 and volume reaches 0.
                AudioSource.volume = Mathf.Lerp(NGUITools.soundVolume, 0, (FADE_TIME + FadeTime) / FADE_TIME);
                if (AudioSource.volume <= 0)
                {
                    AudioSource.volume = 0;
                    // The random start point makes each fade-in resume at a different spot in the
                    // clip.
                    AudioSource.time = UnityEngine.Random.Range(0, AudioSource.clip.length);
                    FadeTime = 0;
                }
            }
            else
            {
                if (FadeTime > FADE_TIME)
                {
                    FadeTime = FADE_TIME;
                }
                // FadeTime is clamped to FADE_TIME just above, so t reaches 1, volume equals
                // soundVolume exactly, and the fade ends.
                AudioSource.volume = Mathf.Lerp(0, NGUITools.soundVolume, FadeTime / FADE_TIME);
                if (AudioSource.volume == NGUITools.soundVolume)
                {
                    IsFading = false;
                }
            }
        }
    }
}
