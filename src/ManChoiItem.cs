/*
 * Represents one level slot in level select: it shows the level number and earned stars, decides
 * whether the level is locked, and on selection opens the game screen for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManChoiItem : MonoBehaviour
{
    public UILabel lblIndex;

    public UISprite BkgSpr;

    public List<UISprite> ListStars;

    public int Index
    {
        get; set;
    }

    string MapName
    {
        get; set;
    }

    bool IsLocking
    {
        get; set;
    }

    /// <summary>
    /// A negative index keeps the current Index and MapName and only refreshes lock and star state.
    /// </summary>
    public void Init(int group_index, int index = -1)
    {
        if (index >= 0)
        {
            Index = index;
            lblIndex.text = (index + 1).ToString();
            var cfg = ConfigManager.Instance.ListGroupLevels[group_index].ListLevels[index];
            MapName = cfg.MapName;
        }
        ProcessState(group_index);
    }

    public void OnSelectLevel()
    {
        if (IsLocking == true)
        {
            ToastPopup.Show(Localization.Get("LockingLabel"));
            return;
        }

        SoundManager.Instance.Play(SOUND.UI_SELECT_SOUND);
        GameManager.Instance.SelectedLevel = Index;

        ScreenManager.Instance.SetScreen(GAME_SCREEN.MainScreen);

        if(GameManager.Instance.SelectedGroupLevel == 0 && GameManager.Instance.SelectedLevel == 0)
        {
            PlayMovieManager.Instance.Play("intro_gleam.mp4", null);
        }
    }

    public void ProcessState(int group_index)
    {
        for (int i = 0; i < ListStars.Count; i++)
        {
            ListStars[i].gameObject.SetActive(i < GameManager.Instance.ListGroupLevelResults[group_index].ListLevelResults[Index].StarCount);
        }

        // Group 0 is never star-locked; later groups stay locked until the player's total stars
        // reach StarUnlock. Within a group, with ListMaxLevels[g] = 2, levels 0 to 2 are open and
        // level 3 is locked.
        bool lock_star = group_index > 0 && ConfigManager.Instance.ListGroupLevels[group_index].StarUnlock > GameManager.Instance.StarCount;
        IsLocking = lock_star || Index > GameManager.Instance.ListMaxLevels[group_index];
        BkgSpr.alpha = IsLocking == true ? 0.5f : 1f;
    }
}
