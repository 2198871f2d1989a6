/*
 * Plays whole levels through the Play harness and checks the game's state afterwards. Each test
 * calls Play.Start, opens a level with Play.Level(chapter, level) or by taps, then feeds
 * Play.Lines script commands (tap, drag from one x y point to another, wait seconds, key), and
 * some tests search the printed output it returns for movie or analytics lines. Assertions read
 * the singletons the game leaves behind (InGameController, GameManager, ScreenManager, the
 * screens) and Play.Beam, which lists the light path as segments "x,y>x,y COLOUR". Chapters open
 * by stars won in chapter 1, which Unlock writes straight into GameManager's results before a
 * level of chapter 2 or 3 is opened.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Read anew on each use, so after a retry or restart it gives whichever controller is then the
    /// instance.
    /// </summary>
    static InGameController Game { get { return InGameController.Instance; } }

    /// <summary>
    /// Null when no SlicedObject has that exact name. A cut replaces a piece by two named after it
    /// with _child0 and _child1 appended, so a mirror cut twice gives names such as
    /// Mirror1_child0_child1.
    /// </summary>
    static SlicedObject Piece(string name) { return Object.FindObjectsOfType<SlicedObject>().FirstOrDefault(p => p.name == name); }

    /// <summary>Stars already won in chapter 1, so that later chapters open.</summary>
    static void Unlock(int stars)
    {
        // Fills chapter 1's levels in order with up to three stars each: 6 gives levels 1 and 2
        // three stars each, 4 gives 3 and then 1, and 0 or less changes nothing. By these tests 3
        // stars open chapter 2 and 6 open chapter 3.
        for (int i = 0; stars > 0; i++, stars -= 3) GameManager.Instance.ListGroupLevelResults[0].ListLevelResults[i].StarCount = System.Math.Min(3, stars);
    }

    [Fact]
    public void StartingALevelLoadsItsMapAndTracesTheBeam()
    {
        Play.Start();
        // btnSingle leads to the level select and Level1 starts the first level; the waits let
        // each screen change finish.
        string output = Play.Lines("tap btnSingle", "wait 0.2", "tap Level1", "wait 0.2");
        Assert.Contains("Movie: intro_", output);
        Assert.Equal(GAME_SCREEN.MainScreen, ScreenManager.Instance.CurrentScreen);
        Assert.True(TutorialPopup.Instance.ListTutorials[0].activeSelf);
        Assert.Equal("1-1", MainScreen.Instance.lblLevel.text);
        Assert.Equal("100%", MainScreen.Instance.Energy.lblPercent.text);
        Assert.All(MainScreen.Instance.ListStars, s => Assert.True(s.GetComponent<UISprite>().enabled));
        // The mirror sends the beam back; the wall on the left (a block) stops it.
        Assert.Equal(new[] { "-7,0>-0.2,0 WHITE", "-0.2,0>-8,0 WHITE" }, Play.Beam());
    }

    [Fact]
    public void CuttingAMirrorDropsTheFreePieceWithItsMarks()
    {
        Play.Start();
        Play.Level(1, 1);
        // Strokes that miss the mirror or stop partway leave it whole and cost no slice; only the
        // full stroke across at y 1 below cuts it.
        Play.Lines("drag -1 1.7 1 1.7", "wait 0.5");
        Assert.NotNull(Piece("Mirror1"));
        Play.Lines("drag -1 1 0 1", "wait 0.5", "drag 2 2 3 3", "wait 0.5");
        Assert.NotNull(Piece("Mirror1"));
        Assert.Equal(0, Game.SliceCount);

        Play.Lines("drag -1 1 1 1", "wait 0.5");
        SlicedObject held = Piece("Mirror1_child0"), free = Piece("Mirror1_child1");
        Assert.Null(Piece("Mirror1"));
        Assert.Single(held.ListSliceHits);
        Assert.Equal(1, free.transform.childCount);
        Assert.Equal(1, Game.SliceCount);
        // Energy falls by a third per slice: 100% before, 67% after one, and 0% after three in a
        // later test.
        Assert.Equal("67%", MainScreen.Instance.Energy.lblPercent.text);
        float y = free.transform.position.y;
        Play.Lines("wait 1");
        // The piece still held where it was cut stays at y 0, while the free piece falls more than
        // one unit in a second.
        Assert.Equal(0, held.transform.position.y);
        Assert.True(free.transform.position.y < y - 1);
    }

    [Fact]
    public void ACutMarkIsKeptOnThePieceItBordersAndDroppedElsewhere()
    {
        Play.Start();
        Play.Level(1, 1);
        // The second stroke cuts Mirror1_child0 again; of its two pieces the one bordering both
        // cuts keeps both marks, the other keeps one.
        Play.Lines("drag -1 -1 1 -1", "wait 0.5", "drag -1 0.5 1 0.5", "wait 0.3");
        Assert.Single(Piece("Mirror1_child0_child0").ListSliceHits);
        Assert.Equal(2, Piece("Mirror1_child0_child1").ListSliceHits.Count);
    }

    [Fact]
    public void TheWhiteBeamHeldOnThePotWinsAndSavesProgress()
    {
        Play.Start();
        Play.Level(1, 1);
        // After the cut at y 1 and a second of falling nothing reflects the beam any more: it runs
        // from -7 straight to the pot at 5.5.
        string output = Play.Lines("drag -1 1 1 1", "wait 1");
        Assert.Equal(new[] { "-7,0>5.5,0 WHITE" }, Play.Beam());
        // Within 8 more seconds of white light on the pot the level is won: one slice keeps all
        // three stars, the best level rises from 0 to 1, and the saved ResultData holds the
        // result.
        output += Play.Lines("wait 8");
        Assert.True(Game.ChauCay.WinParticle.gameObject.activeSelf);
        Assert.Equal(GAME_SCREEN.KetQuaScreen, ScreenManager.Instance.CurrentScreen);
        Assert.Equal(3, GameManager.Instance.ListGroupLevelResults[0].ListLevelResults[0].StarCount);
        Assert.Equal(1, GameManager.Instance.ListMaxLevels[0]);
        Assert.Contains("\"StarCount\":3", PlayerPrefs.GetString("ResultData"));
        Assert.Contains("Analytics GameOver: level=1-1, star=3, score=32600", output);
    }

    [Fact]
    public void APieceFallingOnThePotLoses()
    {
        Play.Start();
        Play.Level(1, 1);
        // The stroke at y 2.8 from x 5 to 7 frees a piece above the pot that drops onto it within
        // 1.5 s: the pot gets the lose trigger and play stops at once, while the results screen
        // follows about 2 s later.
        Play.Lines("drag 5 2.8 7 2.8", "wait 1.5");
        Assert.Contains("lose", Game.ChauCay.GetComponent<Animator>().triggers);
        Assert.False(Game.IsPlaying);
        Play.Lines("wait 2");
        Assert.Equal(GAME_SCREEN.KetQuaScreen, ScreenManager.Instance.CurrentScreen);
        Assert.Equal(0, Game.StarCount);
        // A loss records nothing: no best level and a disabled next button.
        Assert.Equal(0, GameManager.Instance.ListMaxLevels[0]);
        Assert.False(KetQuaScreen.Instance.btnNext.isEnabled);
    }

    [Fact]
    public void SpendingTheLastSliceLosesAndEachSliceCostsStars()
    {
        Play.Start();
        Play.Level(1, 1);
        // Stars follow the slices: one slice keeps 3, two give 2, three give 1, and a fourth, with
        // energy at 0%, ends the level with star 0 and score 0.
        Play.Lines("drag -1 -1.5 1 -1.5", "wait 0.5", "drag -1 -1 1 -1", "wait 0.5");
        Assert.Equal(2, Game.StarCount);
        Assert.False(MainScreen.Instance.ListStars[2].GetComponent<UISprite>().enabled);
        string output = Play.Lines("drag -1 -0.5 1 -0.5", "wait 0.5");
        Assert.Equal(1, Game.StarCount);
        Assert.Equal("0%", MainScreen.Instance.Energy.lblPercent.text);
        Play.Lines("drag -1 0.5 1 0.5", "wait 0.5");
        Assert.NotNull(Piece("Mirror1_child0_child0_child0"));
        output += Play.Lines("wait 4");
        Assert.Equal(GAME_SCREEN.KetQuaScreen, ScreenManager.Instance.CurrentScreen);
        Assert.Contains("Analytics GameOver: level=1-1, star=0, score=0", output);

        // The last slice spent while the pot charges: the win that follows stands.
        Play.Lines("tap btnRetry", "wait 0.2");
        // Removes the tutorial popup before the strokes are played.
        TutorialPopup.DestroyPopup();
        // The first stroke starts the white hold; the two strokes during it make three slices, so
        // the win that arrives later counts 1 star and just one GameOver is reported.
        output = Play.Lines("drag -1 1 1 1", "wait 1.5", "drag -1 -2 1 -2", "wait 0.3", "drag -1 -3 1 -3", "wait 10");
        Assert.Equal(1, Game.StarCount);
        Assert.Single(output.Split('\n'), line => line.StartsWith("Analytics GameOver"));
    }

    [Fact]
    public void ThePrismTurnsTheRedBeamWhite()
    {
        Play.Start();
        // Three stars in chapter 1 open chapter 2.
        Unlock(3);
        Play.Level(2, 1);
        // Red from the source at -7 to the prism's near face at -3.5, white from its far face at
        // -2.5 to the mirror at -0.2, then white again back through the prism to -8.
        Assert.Equal(new[] { "-7,0>-3.5,0 RED", "-2.5,0>-0.2,0 WHITE", "-0.2,0>-2.5,0 WHITE", "-3.5,0>-8,0 WHITE" }, Play.Beam());

        // No walls, the pot aside: nothing behind the prism going back, nor behind the mirror
        // while a cut across it is held.
        Object.Destroy(Play.Find<BoxCollider2D>("WallLeft").gameObject);
        Object.Destroy(Play.Find<BoxCollider2D>("WallRight").gameObject);
        Game.ChauCay.transform.position = new Vector3(6, -3, 0);
        // With the walls gone the returning beam has nothing to stop it; the checks are that no
        // exception is printed and the path still has three segments after the cut.
        string output = Play.Lines("wait 0.1", "drag -1 1 1 1");
        Assert.DoesNotContain("Exception", output);
        Assert.Equal(3, Play.Beam().Length);
    }

    [Fact]
    public void ARedBeamHeldOnThePotLosesAndAColourChangeRestartsTheHold()
    {
        Play.Start();
        Unlock(3);
        Play.Level(2, 1);
        // The first cut turns the pot's light white; the stroke from -4.5 to -1.5 at y 1 then
        // makes it red.
        Play.Lines("drag -1 1 1 1", "wait 2");
        Assert.Equal(LightColor.WHITE, Game.CurrentLightColor);
        Play.Lines("drag -4.5 1 -1.5 1", "wait 3");
        Assert.Equal(LightColor.RED, Game.CurrentLightColor);
        Assert.Equal(ChauCayState.LIGHT_RED, Game.ChauCay.State);
        // After 3 s of red the level is still on, since the change of colour started the hold
        // anew; the loss comes within the next 4.5 s, with no star.
        Assert.True(Game.IsPlaying);
        Play.Lines("wait 4.5");
        Assert.Equal(GAME_SCREEN.KetQuaScreen, ScreenManager.Instance.CurrentScreen);
        Assert.Equal(0, Game.StarCount);
    }

    [Fact]
    public void APieceRestingInTheSwitchOpensTheGateUntilItLeaves()
    {
        Play.Start();
        // Six stars open chapter 3.
        Unlock(6);
        Play.Level(3, 1);
        Transform cua = Object.FindObjectOfType<CuaKhoaController>().Cua.transform;
        Play.Lines("drag -4 0.5 -2 0.5", "wait 2");
        // The gate's x scale reads 0.5 while it is open and 2 when closed; the beam reaches the
        // pot at 5.5 only while open and otherwise stops at 2.9.
        Assert.Equal(0.5f, cua.localScale.x, 3);
        Assert.Equal("-7,0>5.5,0 WHITE", Play.Beam().Single());
        // Removing the piece from the switch closes the gate within half a second.
        Object.Destroy(Piece("Mirror1_child1").gameObject);
        Play.Lines("wait 0.5");
        Assert.Equal(2, cua.localScale.x, 3);
        Assert.Equal("-7,0>2.9,0 WHITE", Play.Beam().Single());
    }

    [Fact]
    public void TheKillZoneDestroysAFallingPiece()
    {
        Play.Start();
        Unlock(6);
        Play.Level(3, 1);
        // The stroke at y -2 across Mirror2 frees its lower piece, which falls into the kill zone
        // and is gone 1.5 s later while the held piece remains.
        Play.Lines("drag 0 -2 2 -2", "wait 0.3");
        Assert.NotNull(Piece("Mirror2_child1"));
        Play.Lines("wait 1.5");
        Assert.Null(Piece("Mirror2_child1"));
        Assert.NotNull(Piece("Mirror2_child0"));
    }

    [Fact]
    public void TheMenuHidesRetriesAFreshMapAndCancelsThePendingEnd()
    {
        Play.Start();
        Play.Level(1, 1);
        Play.Lines("key escape");
        Assert.True(MainScreen.Instance.Menu2Gr.activeSelf);
        Play.Lines("tap btnCancel");
        Assert.False(MainScreen.Instance.Menu2Gr.activeSelf);
        // Three slices bring energy to 0%; retry from the menu must rebuild the map with Mirror1
        // whole, two sliced objects, no slices and full energy.
        Play.Lines("drag -1 -1.5 1 -1.5", "wait 0.5", "drag -1 -1 1 -1", "wait 0.5", "drag -1 -0.5 1 -0.5", "wait 0.5", "tap btnMenu", "tap btnRetry", "wait 0.2");
        Assert.NotNull(Piece("Mirror1"));
        Assert.Equal(2, Object.FindObjectsOfType<SlicedObject>().Length);
        Assert.Equal(0, Game.SliceCount);
        Assert.Equal("100%", MainScreen.Instance.Energy.lblPercent.text);
        // Five seconds on, the main screen still stands, so nothing left pending from before the
        // retry ends the level.
        Play.Lines("wait 5");
        Assert.Equal(GAME_SCREEN.MainScreen, ScreenManager.Instance.CurrentScreen);
        Play.Lines("tap btnMenu", "tap btnHome");
        Assert.Equal(GAME_SCREEN.ChonManChoiScreen, ScreenManager.Instance.CurrentScreen);
        // Going home hides the game controller's object.
        Assert.False(Game.gameObject.activeSelf);
    }

    [Fact]
    public void ResultsCountUpUnlockOnceAndLeadOn()
    {
        Play.Start();
        Play.Level(1, 1);
        Play.Lines("drag -1 1 1 1");
        // Runs until the results screen opens, then checks it mid-animation: one star shown so far
        // and the score still counting up.
        Play.Until(() => ScreenManager.Instance.CurrentScreen == GAME_SCREEN.KetQuaScreen);
        Assert.Equal(new[] { true, false, false }, KetQuaScreen.Instance.ListStars.Select(s => s.gameObject.activeSelf));
        Assert.NotEqual("32600", KetQuaScreen.Instance.ScoreLabel.text);
        Play.Lines("wait 1");
        Assert.Equal("32600", KetQuaScreen.Instance.ScoreLabel.text);
        // Three stars reach the 3 that chapter 2 needs, which shows the toast, opens the purchase
        // popup and sets the unlock flag.
        Assert.Equal("Chapter 2 unlocked!", ToastPopup.Instance.lblMessage.text);
        Assert.NotNull(PurchasePopup.Instance);
        Assert.True(GameManager.Instance.ListUnlockedGroups[1]);
        Play.Lines("tap btnClose", "tap btnRetry", "wait 0.2");
        TutorialPopup.DestroyPopup();
        // A replay with two slices scores 2 stars: the saved 3 and the best level stay, and the
        // chapter is not unlocked again, so no purchase popup appears.
        Play.Lines("drag -1 -1.5 1 -1.5", "wait 0.5", "drag -1 1 1 1", "wait 9");
        Assert.True(PurchasePopup.Instance == null);
        Assert.Equal(3, GameManager.Instance.ListGroupLevelResults[0].ListLevelResults[0].StarCount);
        Assert.Equal(1, GameManager.Instance.ListMaxLevels[0]);
        Play.Lines("tap btnNext", "wait 0.2");
        Assert.Equal("1-2", MainScreen.Instance.lblLevel.text);
        // Next from 1-1 gives 1-2; with SelectedLevel set to 2 the next tap gives 2-1, so the
        // level after chapter 1's third is chapter 2's first.
        GameManager.Instance.SelectedLevel = 2;
        ScreenManager.Instance.SetScreen(GAME_SCREEN.KetQuaScreen);
        Play.Lines("tap btnNext", "wait 0.2");
        Assert.Equal("2-1", MainScreen.Instance.lblLevel.text);
        ScreenManager.Instance.SetScreen(GAME_SCREEN.KetQuaScreen);
        // Escape on the results screen returns to the level select.
        Play.Lines("key escape");
        Assert.Equal(GAME_SCREEN.ChonManChoiScreen, ScreenManager.Instance.CurrentScreen);
    }

    [Fact]
    public void ProgressComesBackOnTheNextStart()
    {
        Play.Start();
        Play.Lines("tap btnOption", "tap btnNext", "tap SoundEffect", "tap btnClose");
        Play.Level(1, 1);
        // Wins level 1-1, then escapes twice back out of the game.
        Play.Lines("drag -1 1 1 1", "wait 10", "key escape", "wait 0.2", "key escape", "wait 0.2");
        // A second btnNext in options moves the language from Vietnamese on to Chinese, sound
        // effects stay off from the first visit, and escape with btnOK quits.
        Play.Lines("tap btnOption", "tap btnNext", "tap btnClose", "key escape", "tap btnOK");
        // Restarting from the saved prefs skips the language choice, so the main container shows
        // at once with 3 of 27 stars.
        Play.Start(chooseLanguage: false, prefs: Play.PrefsPath);
        Assert.True(StartScreen.Instance.MainContainer.activeSelf);
        Assert.Equal("3/27", StartScreen.Instance.lblStarCount.text);
        Assert.Equal(ELanguage.CHINESE, GameManager.Instance.Language);
        Assert.Equal(1, GameManager.Instance.ListMaxLevels[0]);
        Assert.True(GameManager.Instance.ListUnlockedGroups[1]);
        Assert.False(SoundManager.Instance.IsPlaySoundEffects);
        Assert.True(SoundManager.Instance.IsPlayBackgroundMusic);
    }
}
