/*
 * Shows one language's title and, when clicked, applies that language, rebuilds the start screen
 * and hides a loading popup after one second.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour {

    public UILabel lblTittle;

    public ELanguage Language
    {
        get; set;
    }

    public void Init(ELanguage language)
    {
        lblTittle.text = GameManager.LanguageTitles[language];
        Language = language;
    }

    void OnClick()
    {
        LoadingPopup.Show("Loading...");
        GameManager.Instance.SetLanguage(Language, true);

        StartScreen.Instance.Init();

        Utils.DoAction(() =>
        {
            LoadingPopup.Hide();
        }, 1f);
    }
}
