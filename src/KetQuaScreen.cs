/*
 * Shows a finished level's result. On activation it plays a win or lose sound, records progress in
 * GameManager, sets up the Next button and starts two coroutines: one animates the earned stars,
 * the other counts the score up. Progress comes from InGameController's StarCount and Score for
 * the level at GameManager's SelectedGroupLevel and SelectedLevel, so those must still describe
 * the level just played. A star count above zero counts as a win: it unlocks the next level, and
 * once the stars finish it may announce a newly unlocked chapter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class KetQuaScreen : ScreenBase {

    public UIButton btnNext;
    public UILabel ScoreLabel;

    public List<UISprite> ListStars;
    /// <summary>
    /// Start and end positions are kept per star slot and indexed by star number, so StarCount must
    /// not exceed three or the number of entries in ListStars.
    /// </summary>
    private List<Vector3> ListStarStartPositions =
        new List<Vector3>{
            new Vector3(-300, -80, 0),
            new Vector3(0, -80, 0),
            new Vector3(300, -80, 0)
        };
    private List<Vector3> ListStarEndPositions =
        new List<Vector3>{
            new Vector3(-170, -5, 0),
            new Vector3(0, 0, 0),
            new Vector3(170, -5, 0)
        };

    public static KetQuaScreen Instance { get; set; }

    override public void Awake()
    {
        base.Awake();
        Instance = this;
    }

    override public void OnActive()
    {
        base.OnActive();
        if(InGameController.Instance.StarCount > 0)
        {
            SoundManager.Instance.Play(SOUND.WIN_SOUND);
        }
        else
        {
            SoundManager.Instance.Play(SOUND.LOSE_SOUND);
        }

        // Winning the furthest level reached raises that group's limit by one: with
        // ListMaxLevels[g] = 4, winning level 4 makes it 5, while replaying level 2 changes
        // nothing.
        if(GameManager.Instance.SelectedLevel == GameManager.Instance.ListMaxLevels[GameManager.Instance.SelectedGroupLevel]
            && InGameController.Instance.StarCount > 0)
        {
            GameManager.Instance.ListMaxLevels[GameManager.Instance.SelectedGroupLevel]++;
        }

        // Only a better star count is stored and saved, so a replay never lowers a result.
        if(GameManager.Instance.ListGroupLevelResults[GameManager.Instance.SelectedGroupLevel]
            .ListLevelResults[GameManager.Instance.SelectedLevel].StarCount < InGameController.Instance.StarCount)
        {
            GameManager.Instance.ListGroupLevelResults[GameManager.Instance.SelectedGroupLevel]
                .ListLevelResults[GameManager.Instance.SelectedLevel].StarCount = InGameController.Instance.StarCount;
            GameManager.Instance.SaveResult();
        }

        // Next is enabled inside a group while unlocked levels remain, or at a group's end when a
        // later group is unlocked and this level was won.
        btnNext.isEnabled = (InGameController.Instance.StarCount > 0 && GameManager.Instance.SelectedGroupLevel < GameManager.Instance.LastGroupLevelUnlocked)
            || (GameManager.Instance.SelectedLevel < ConfigManager.Instance.ListGroupLevels[GameManager.Instance.SelectedGroupLevel].ListLevels.Count - 1
                && GameManager.Instance.SelectedLevel < GameManager.Instance.ListMaxLevels[GameManager.Instance.SelectedGroupLevel]);

        // The last level of the last group hides Next altogether, whatever its enabled state.
        bool isLevelMax = GameManager.Instance.SelectedGroupLevel == ConfigManager.Instance.ListGroupLevels.Count - 1 &&
            GameManager.Instance.SelectedLevel == ConfigManager.Instance.ListGroupLevels[GameManager.Instance.SelectedGroupLevel].ListLevels.Count - 1;

        btnNext.gameObject.SetActive(!isLevelMax);

        StartCoroutine(CoPlayStar());

        StartCoroutine(CoPlayScore(InGameController.Instance.Score));
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBtnHome();
        }
    }

    IEnumerator CoPlayScore(int score)
    {
        // Counts up over 31 frames. Multiplying before dividing keeps the steps even and the last
        // frame exact: with score 45, frame 1 shows 1 and frame 30 shows 45.
        for(int i = 0; i <= 30; i++)
        {
            int current_score = i * score / 30;
            ScoreLabel.text = current_score.ToString();
            yield return null;
        }
    }

    IEnumerator CoPlayStar()
    {
        // Clears the stars and tweens from a previous showing, so a replay starts with every star
        // hidden.
        foreach(var star in ListStars)
        {
            star.gameObject.SetActive(false);
            Destroy(star.GetComponent<TweenPosition>());
            Destroy(star.GetComponent<TweenScale>());
        }

        for(int i = 0; i < InGameController.Instance.StarCount; i++)
        {
            var star = ListStars[i];
            star.gameObject.SetActive(true);
            // A new tween is added on every activation; the previous one goes when the stars are hidden.
            var tween_position = star.gameObject.AddComponent<TweenPosition>();
            tween_position.from = ListStarStartPositions[i];
            tween_position.to = ListStarEndPositions[i];
            tween_position.duration = 0.2f;
            tween_position.PlayForward();

            var tween_scale = star.gameObject.AddComponent<TweenScale>();
            tween_scale.from = new Vector3(3.2f, 3.2f, 1);
            tween_scale.to = Vector3.one;
            tween_scale.duration = 0.2f;
            tween_scale.PlayForward();

            // Stars start 0.18 seconds apart, slightly less than each 0.2 second tween, so their
            // animations overlap a little.
            yield return new WaitForSeconds(0.18f);
        }

        int next_group_level = GameManager.Instance.SelectedGroupLevel + 1;
        // Runs after the stars finish, and only the first time the next group becomes the last
        // unlocked one. The saved flag stops the popups from showing again.
        if(GameManager.Instance.LastGroupLevelUnlocked == next_group_level
            && !GameManager.Instance.ListUnlockedGroups[next_group_level])
        {
            GameManager.Instance.ListUnlockedGroups[next_group_level] = true;
            GameManager.Instance.SaveResult();

            PurchasePopup.Show();
            ToastPopup.Show(string.Format(Localization.Get("ChapterUnlockedMessage"), next_group_level + 1));
        }
    }

    public void OnBtnHome()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.ChonManChoiScreen);
    }

    public void OnBtnRetry()
    {
        // Retry reopens the game screen, whose activation reloads the map for the same selected
        // level.
        ScreenManager.Instance.SetScreen(GAME_SCREEN.MainScreen);
    }

    public void OnBtnNext()
    {
        // At a group's last level with a later group unlocked, moves to level 0 of the next group;
        // otherwise it advances within the current group.
        if (GameManager.Instance.SelectedGroupLevel < GameManager.Instance.LastGroupLevelUnlocked
            && GameManager.Instance.SelectedLevel == ConfigManager.Instance.ListGroupLevels[GameManager.Instance.SelectedGroupLevel].ListLevels.Count - 1)
        {
            GameManager.Instance.SelectedGroupLevel++;
            GameManager.Instance.SelectedLevel = 0;
        }
        else
        {
            GameManager.Instance.SelectedLevel++;
        }

        ScreenManager.Instance.SetScreen(GAME_SCREEN.MainScreen);
    }
}
