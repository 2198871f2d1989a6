/*
 * One result star: Show makes the sprite visible, while Hide blanks it and plays its break
 * particle and sound.
 */
using UnityEngine;

public class StarItem : MonoBehaviour {

    public ParticleSystem BreakParticle;

    public void Show()
    {
        GetComponent<UISprite>().enabled = true;
        BreakParticle.gameObject.SetActive(false);
    }

    public void Hide()
    {
        GetComponent<UISprite>().enabled = false;
        BreakParticle.gameObject.SetActive(true);
        BreakParticle.Play();

        SoundManager.Instance.Play(SOUND.BREAK_STAR_SOUND);
    }
}
