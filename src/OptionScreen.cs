/*
 * Options screen that cycles the game language forward or back through every ELanguage value and
 * shows the chosen language's title from GameManager.LanguageTitles.
 */
using UnityEngine;

public class OptionScreen : ScreenBase {

    public UILabel lblLanguage;

    override public void OnActive()
    {
        base.OnActive();
        UpdateLanguage();
    }

    public void OnCloseClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
    }

    public void OnNextClick()
    {
        // The modulo wraps at the ends: with three languages, Next from 2 gives 0. This assumes
        // the enum values run from 0 without gaps.
        int max = System.Enum.GetValues(typeof(ELanguage)).Length;
        int lang = (int)GameManager.Instance.Language;
        int next_lang = (lang + 1) % max;
        GameManager.Instance.SetLanguage((ELanguage)next_lang, true);
        UpdateLanguage();
    }

    public void OnPrevClick()
    {
        int max = System.Enum.GetValues(typeof(ELanguage)).Length;
        int lang = (int)GameManager.Instance.Language;
        // Adding max keeps the dividend non-negative, since C# % keeps the sign of the dividend:
        // Prev from 0 gives (0 - 1 + 3) % 3 = 2.
        int next_lang = (lang - 1 + max) % max;
        GameManager.Instance.SetLanguage((ELanguage)next_lang, true);
        UpdateLanguage();
    }

    public void UpdateLanguage()
    {
        lblLanguage.text = GameManager.LanguageTitles[GameManager.Instance.Language];
    }
}
