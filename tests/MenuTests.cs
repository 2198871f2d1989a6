/*
 * Walks the menus through the Play harness: language choice at launch, options, level select,
 * group list, intro, quit and background. Tests tap named buttons or call screen methods and
 * ScreenManager.SetScreen directly, wait out timed fades, then read the screen singletons, labels
 * through Play.Label and values saved in PlayerPrefs. Languages cycle English, Vietnamese, Chinese
 * in both the options screen and the popup, and next and prev both wrap round.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LaunchPlaysTheLogoThenOffersTheLanguages()
    {
        // With chooseLanguage false no language is chosen yet, so the start screen offers the
        // three language buttons and keeps its main container hidden.
        string output = Play.Start(chooseLanguage: false);
        Assert.Contains("Movie: logo_", output);
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
        Assert.Equal(new[] { "ENGLISH", "TIẾNG VIỆT", "中文" }, StartScreen.Instance.ListButtonLanguages.Select(b => b.lblTittle.text));
        Assert.False(StartScreen.Instance.MainContainer.activeSelf);
        // Scene main loaded again: the screens held from before are gone, fresh ones are loaded.
        GameManager.Instance.Init();
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
        // The 0.1 s wait lets the fresh screen start; 1.1 s covers the loading popup shown after a
        // choice, before btnOption is tapped.
        Play.Lines("wait 0.1", "tap btnLanguage0", "wait 1.1", "tap btnOption");
        Assert.Equal(GAME_SCREEN.OptionScreen, ScreenManager.Instance.CurrentScreen);
    }

    [Fact]
    public void ChoosingALanguageSavesItAndShowsTheMainMenu()
    {
        Play.Start(chooseLanguage: false);
        Play.Lines("tap btnLanguage1");
        Assert.True(LoadingPopup.Instance.gameObject.activeSelf);
        Assert.Equal("0/27", StartScreen.Instance.lblStarCount.text);
        // Button 1 is Vietnamese, saved as 1; IsSelectedLanguage marks the choice as made.
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsSelectedLanguage"));
        Play.Lines("wait 1.1");
        Assert.False(LoadingPopup.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void OptionsCycleTheLanguageBothWaysAndLocalizedTextsFollow()
    {
        Play.Start();
        // Starting in English, next gives Vietnamese, and localized strings switch with it.
        Play.Lines("tap btnOption", "tap btnNext");
        Assert.Equal("TIẾNG VIỆT", Play.Label("lblLanguage"));
        Assert.Equal("Chương {0}", Localization.Get("ChapterTitle"));
        // Two more nexts wrap to English, one prev wraps back to Chinese, which is saved at once.
        Play.Lines("tap btnNext", "tap btnNext");
        Assert.Equal("ENGLISH", Play.Label("lblLanguage"));
        Play.Lines("tap btnPrev");
        Assert.Equal("中文", Play.Label("lblLanguage"));
        Assert.Equal((int)ELanguage.CHINESE, PlayerPrefs.GetInt("Language"));
        Play.Lines("tap btnClose");
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
    }

    [Fact]
    public void SoundOptionsToggleSaveAndFadeTheMusic()
    {
        Play.Start();
        Play.Lines("tap btnOption", "tap SoundEffect");
        Assert.Equal("uncheck", Play.Find<UISprite>("Check").spriteName);
        Assert.False(SoundManager.Instance.IsPlaySoundEffects);
        // The default 1 passed to GetInt shows that a 0 was written rather than nothing.
        Assert.Equal(0, PlayerPrefs.GetInt("IsPlaySoundEffects", 1));
        AudioSource music = BackgroundMusicManager.Instance.GetComponent<AudioSource>();
        Play.Lines("tap BackgroundMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("IsPlayBackgroundMusic", 1));
        // Turning music off sets volume to 0 at once; turning it on fades in: between 0 and 1
        // after 3 s with playback time moving, full after 4.1 s.
        Assert.Equal(0, music.volume);
        Play.Lines("tap BackgroundMusic", "wait 3");
        Assert.True(music.volume > 0 && music.volume < 1);
        Assert.NotEqual(0, music.time);
        Play.Lines("wait 1.1");
        Assert.Equal(1, music.volume);
    }

    [Fact]
    public void OptionPopupCyclesTheLanguageAndCloses()
    {
        Play.Start();
        OptionPopup.Show();
        Play.Lines("tap btnPrev");
        // Prev from English gives Chinese and two nexts give Vietnamese, which GameManager takes
        // as its language; closing removes the popup.
        Assert.Equal("中文", OptionPopup.Instance.lblLanguage.text);
        Play.Lines("tap btnNext", "tap btnNext");
        Assert.Equal("TIẾNG VIỆT", OptionPopup.Instance.lblLanguage.text);
        Assert.Equal(ELanguage.VIETNAMESE, GameManager.Instance.Language);
        Play.Lines("tap btnClose");
        Assert.True(OptionPopup.Instance == null);
    }

    [Fact]
    public void LevelSelectShowsChaptersLocksAndWraps()
    {
        Play.Start();
        Play.Lines("tap btnSingle", "wait 0.2");
        Assert.Equal("Chapter 1", Play.Label("lblTitle"));
        Assert.Equal("First Light", Play.Label("lblGroupName"));
        Assert.Equal("0/27", Play.Label("lblStarCount"));
        // At zero stars only the first level is open: its item is fully opaque, the others at half
        // alpha.
        Assert.Equal(new[] { 1f, 0.5f, 0.5f }, ChonManChoiScreen.Instance.ListGroupLevelItems[0].ListLevelItems.Select(i => i.BkgSpr.alpha));
        Assert.False(ChonManChoiScreen.Instance.btnPrev.gameObject.activeSelf);
        // btnPrev is hidden on chapter 1, but calling its handler directly wraps to chapter 3,
        // whose lock text asks for 6 stars; next wraps back to chapter 1, which shows no lock
        // text.
        ChonManChoiScreen.Instance.OnPrevClick();
        Play.Lines("wait 0.1");
        Assert.Equal("Chapter 3", Play.Label("lblTitle"));
        Assert.Equal("Collect 6 stars to unlock", Play.Label("lblStarToUnlock"));
        ChonManChoiScreen.Instance.OnNextClick();
        Play.Lines("wait 0.1");
        Assert.Equal("Chapter 1", Play.Label("lblTitle"));
        Assert.False(ChonManChoiScreen.Instance.lblStarToUnlock.gameObject.activeSelf);
        // Tapping a locked level shows a toast and stays on the level select; escape then leads
        // back to the start screen.
        Play.Lines("tap Level2", "wait 0.5");
        Assert.Equal("This level is locked", ToastPopup.Instance.lblMessage.text);
        Assert.Equal(GAME_SCREEN.ChonManChoiScreen, ScreenManager.Instance.CurrentScreen);
        Play.Lines("key escape");
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
        GameManager.Instance.SetLanguage(ELanguage.CHINESE, true);
        Play.Lines("tap btnSingle", "wait 0.1");
        // After the language change the chapter title and name come in Chinese.
        Assert.Equal("第1章", Play.Label("lblTitle"));
        Assert.Equal("初光", Play.Label("lblGroupName"));
    }

    [Fact]
    public void GroupListHasAnItemPerGroupRefreshedOnEachShow()
    {
        Play.Start();
        ScreenManager.Instance.SetScreen(GAME_SCREEN.GroupLvlScreen);
        var screen = (GroupLvlScreen)ScreenManager.Instance.GetScreen(GAME_SCREEN.GroupLvlScreen);
        // One item per group, 3 in all. A star set in GameManager after the first show appears
        // after the next SetScreen, so the items are refreshed from the results on each show.
        Assert.Equal(3, screen.ListGroupLevelItems.Count);
        Assert.False(screen.ListGroupLevelItems[0].ListLevelItems[0].ListStars[0].gameObject.activeSelf);
        Play.Lines("tap btnBack");
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
        GameManager.Instance.ListGroupLevelResults[0].ListLevelResults[0].StarCount = 2;
        ScreenManager.Instance.SetScreen(GAME_SCREEN.GroupLvlScreen);
        Assert.True(screen.ListGroupLevelItems[0].ListLevelItems[0].ListStars[1].gameObject.activeSelf);
    }

    [Fact]
    public void IntroFadesBothSetsInTurnThenStartsAndATapSkips()
    {
        Play.Start();
        ScreenManager.Instance.SetScreen(GAME_SCREEN.IntroScreen);
        var intro = (IntroScreen)ScreenManager.Instance.GetScreen(GAME_SCREEN.IntroScreen);
        // By 2.1 s the first set has faded fully in and the second not begun; by 5.6 s the first
        // is out and the second fading in; by 10.1 s the intro has moved on to the start screen. A
        // tap skips straight there.
        Play.Lines("wait 2.1");
        Assert.Equal(1, intro.ListSprites1[0].alpha, 3);
        Assert.Equal(0, intro.ListSprites2[0].alpha);
        Play.Lines("wait 3.5");
        Assert.Equal(0, intro.ListSprites1[0].alpha);
        Assert.True(intro.ListSprites2[0].alpha > 0);
        Play.Lines("wait 4.5");
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
        ScreenManager.Instance.SetScreen(GAME_SCREEN.IntroScreen);
        Play.Lines("tap IntroScreen");
        Assert.Equal(GAME_SCREEN.StartScreen, ScreenManager.Instance.CurrentScreen);
    }

    [Fact]
    public void QuitAsksFirstThenQuits()
    {
        Play.Start();
        // The language is switched to Vietnamese first, so the quit question shows in Vietnamese.
        Play.Lines("tap btnOption", "tap btnNext", "tap btnClose", "key escape");
        Assert.Equal("Bạn có muốn thoát trò chơi không?", ConfirmPopup.Instance.lblMessage.text);
        // Cancel hides the confirm popup without quitting; a second escape and OK quit.
        Play.Lines("tap btnCancel");
        Assert.False(ConfirmPopup.Instance.gameObject.activeSelf);
        Assert.False(Host.HasQuit);
        Play.Lines("key escape", "tap btnOK");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void BackgroundFollowsTheChapterAndEachScreenShowsItsPattern()
    {
        Play.Start();
        BackgroundManager manager = BackgroundManager.Instance;
        // Pattern 0 shows on the start screen, pattern 1 on options and pattern 3 in game.
        Assert.Equal(new[] { true, false, false, false, false }, manager.ListPatterns.Select(p => p.activeSelf));
        Play.Lines("tap btnOption");
        Assert.Equal(new[] { false, true, false, false, false }, manager.ListPatterns.Select(p => p.activeSelf));
        Play.Lines("tap btnClose");
        // Three stars open chapter 2; its level adds Background1 as the manager's last child and a
        // background particle effect under the game camera.
        GameManager.Instance.ListGroupLevelResults[0].ListLevelResults[0].StarCount = 3;
        Play.Level(2, 1);
        Assert.Equal("Background1(Clone)", manager.transform.Cast<Transform>().Last().name);
        Assert.Equal(InGameController.Instance.Camera.transform, Play.Find<ParticleSystem>("EFF_Background_02(Clone)").transform.parent);
        Assert.True(manager.ListPatterns[3].activeSelf);
    }
}
