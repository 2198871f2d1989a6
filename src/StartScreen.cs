/*
 * Start screen that shows a language picker until a language has been chosen, and after that the
 * main menu with the star tally. Awake also sets the background for the last unlocked group.
 * Buttons open the chapter list, the options screen or the purchase popup, and Escape asks for
 * confirmation before quitting.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartScreen : ScreenBase {

	public static StartScreen Instance { get; set; } 
    public GameObject MainContainer;
    public GameObject LanguageContainer;

    public List<LanguageButton> ListButtonLanguages;

    public UILabel lblStarCount;

    override public void Awake()
    {
        base.Awake();
        Instance = this;
        BackgroundManager.Instance.SetBackground(GameManager.Instance.LastGroupLevelUnlocked, false);
    }

    override public void OnActive()
    {
        base.OnActive();
        Init();
    }

    public void Init()
    {
        MainContainer.SetActive(GameManager.Instance.IsSelectedLanguage);
        LanguageContainer.SetActive(!GameManager.Instance.IsSelectedLanguage);
        if (GameManager.Instance.IsSelectedLanguage)
        {
            // The tally is shown as earned/total, for example 12/45.
            lblStarCount.text = string.Format("{0}/{1}", GameManager.Instance.StarCount, GameManager.Instance.TotalStar);
        }
        else
        {
            // Buttons beyond the number of ELanguage values are hidden, and the others get the
            // language matching their index: with four buttons and three languages, button 3 is
            // hidden.
            for (int i = 0; i < ListButtonLanguages.Count; i++)
            {
                if (i >= System.Enum.GetValues(typeof(ELanguage)).Length)
                {
                    ListButtonLanguages[i].gameObject.SetActive(false);
                }
                else
                {
                    ListButtonLanguages[i].gameObject.SetActive(true);
                    ListButtonLanguages[i].Init((ELanguage) i);
                }
            }
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            string content = Localization.Get("QuitGameMessage");
            System.Action run = () => { Application.Quit(); };
            // Only the confirm action quits; null is passed for the other.
            ConfirmPopup.Show(content, run, null);
        }
    }

    public void OnSingleClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.ChonManChoiScreen);
    }

    public void OnOptionClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.OptionScreen);
    }

    public void OnPurchaseClick()
    {
        PurchasePopup.Show();
    }
}
