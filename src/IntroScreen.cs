/*
 * Plays a timed intro in which two sets of sprites start transparent and fade in one at a time,
 * after which the screen moves to the start screen. A tap jumps there at once. Awake hides every
 * sprite before Start launches the coroutine, so nothing shows before its fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroScreen : ScreenBase {

    public List<UISprite> ListSprites1;
    public List<UISprite> ListSprites2;
    private int SpriteShowCount { get; set; }

    void Awake()
    {
        foreach(var sprite in ListSprites1)
        {
            sprite.alpha = 0;
        }
        foreach(var sprite in ListSprites2)
        {
            sprite.alpha = 0;
        }
        SpriteShowCount = 0;
    }

    void Start()
    {
        ShowSprite();
    }

    void ShowSprite()
    {
        StartCoroutine(CoShowSprite());
    }

    /// <summary>
    /// Timeline: a 1 second wait; then, for each sprite of the first set, a 1 second fade and a 1
    /// second hold; the first set is hidden; a 0.3 second pause; the second set runs the same way;
    /// then 0.5 seconds. With three sprites per set that is 1 + 6 + 0.3 + 6 + 0.5 = 13.8 seconds.
    /// </summary>
    IEnumerator CoShowSprite()
    {
        yield return new WaitForSeconds(1f);
        float effect_time = 1f;

        foreach(var sprite in ListSprites1)
        {
            TweenAlpha tween_alpha = sprite.gameObject.AddComponent<TweenAlpha>();
            tween_alpha.ResetToBeginning();
            tween_alpha.from = 0f;
            tween_alpha.to = 1f;
            tween_alpha.duration = effect_time;
            tween_alpha.PlayForward();

            yield return new WaitForSeconds(effect_time);
            // The tween is removed after its duration, so each fade starts from a fresh component.
            Destroy(tween_alpha);

            yield return new WaitForSeconds(1f);
        }

        // The whole first set is hidden at once before the second set begins.
        foreach(var sprite in ListSprites1)
        {
            sprite.alpha = 0;
        }

        yield return new WaitForSeconds(0.3f);


        foreach(var sprite in ListSprites2)
        {
            TweenAlpha tween_alpha = sprite.gameObject.AddComponent<TweenAlpha>();
            tween_alpha.ResetToBeginning();
            tween_alpha.from = 0f;
            tween_alpha.to = 1f;
            tween_alpha.duration = effect_time;
            tween_alpha.PlayForward();

            yield return new WaitForSeconds(effect_time);
            Destroy(tween_alpha);

            yield return new WaitForSeconds(1f);
        }


        yield return new WaitForSeconds(0.5f);
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);

    }

    /// <summary>
    /// A tap skips the intro. Leaving the screen deactivates it, which stops the coroutine.
    /// </summary>
    void OnClick()
    {
        SoundManager.Instance.Play(SOUND.UI_SELECT_SOUND);
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
    }
}
