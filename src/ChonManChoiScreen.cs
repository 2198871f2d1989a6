/*
 * Chapter-selection screen: Awake fills a horizontal grid with one GroupLevelItem per configured
 * group, and from then on the scroll position decides the selection. Each frame, Update turns the
 * scroll offset into a group index. When that index differs from GameManager's SelectedGroupLevel,
 * Update calls SetGroup, which stores the index there and refreshes the title, name, unlock hint
 * and arrow buttons. Prev and Next only scroll to a neighbouring item and leave the selection to
 * Update. Escape and the back button return to the start screen.
 */
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class ChonManChoiScreen : ScreenBase {

    public static ChonManChoiScreen Instance { get; set; }

    public UIGrid Grid;
    public UIScrollView ScrollView;

    public UILabel lblTitle;
    public UILabel lblGroupName;
    public UILabel lblStarToUnlock;

    public UILabel lblStarCount;

    public UIButton btnPrev;
    public UIButton btnNext;

    public List<GroupLevelItem> ListGroupLevelItems { get; set; }

    private bool IsScrolling { get; set; }
    private bool Inited { get; set; }
    private int CurrentGroupIndex { get; set; }

    override public void Awake()
    {
        base.Awake();
        Instance = this;
        NGUITools.DestroyChildren(Grid.transform);

        ListGroupLevelItems = new List<GroupLevelItem>();

        // One item is created per configured group, so ConfigManager must have read its config
        // before this screen wakes. Item i sits at grid index i, which Update, SetGroup and the
        // Prev/Next handlers rely on.
        for (int i = 0; i < ConfigManager.Instance.ListGroupLevels.Count; i++)
        {
            GameObject obj = Instantiate(Resources.Load("GUI/Items/GroupLevelItem")) as GameObject;
            obj.transform.parent = Grid.transform;
            obj.transform.localScale = Vector3.one;

            var item = obj.GetComponent<GroupLevelItem>();
            item.Init (i);
            ListGroupLevelItems.Add(item);
        }

        Grid.Reposition();
        ScrollView.ResetPosition();
        ScrollView.onDragStarted += OnStartScroll;

        // After a 0.1 second delay, scrolls to the item of the last unlocked group, so the first
        // visit opens on the newest chapter.
        Utils.DoAction(() =>
            {
                Utils.ScrollViewMove(ScrollView, ListGroupLevelItems[GameManager.Instance.LastGroupLevelUnlocked].transform.localPosition, true);
            }, 0.1f);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackClick();
        }

        if(ListGroupLevelItems == null)
            return;

        // Maps the scroll offset to a group index and switches halfway between items, because the
        // cast truncates toward zero: x = -299 gives -599 / -600, truncated to 0; x = -301 gives
        // 1; x = -900 gives 2.
        float offsetX = ScrollView.transform.localPosition.x - 300f;
        int index = (int)(offsetX / -600);

        if(GameManager.Instance.SelectedGroupLevel != index)
        {
            SetGroup(index);
        }
    }

    override public void OnActive()
    {
        base.OnActive();
        foreach(var item in ListGroupLevelItems)
        {
            item.Init(-1);
        }

        // Awake already scrolls on the first activation. On later activations, scroll only when
        // the selection was changed elsewhere since SetGroup last ran, for example when the result
        // screen moves on to the next chapter.
        if(Inited && CurrentGroupIndex != GameManager.Instance.SelectedGroupLevel)
        {
            Utils.ScrollViewMove(ScrollView, ListGroupLevelItems[GameManager.Instance.SelectedGroupLevel].transform.localPosition, true);
        }

        Inited = true;

        SetGroup(GameManager.Instance.SelectedGroupLevel);

        BackgroundMusicManager.Instance.UpdateMusic();

        lblStarCount.text = string.Format("{0}/{1}", GameManager.Instance.StarCount, GameManager.Instance.TotalStar);
    }

    private void OnStartScroll()
    {
        IsScrolling = true;
    }

    public void SetGroup(int index)
    {
        IsScrolling = false;
        CurrentGroupIndex = index;
        GameManager.Instance.SelectedGroupLevel = index;

        btnPrev.gameObject.SetActive(index > 0);
        btnNext.gameObject.SetActive(index < ConfigManager.Instance.ListGroupLevels.Count - 1);

        // The title shows a one-based number while the name key is zero-based: index 2 gives
        // chapter 3 and the key ChapterName2.
        lblTitle.text = string.Format(Localization.Get("ChapterTitle"), index + 1);
        lblGroupName.text = Localization.Get(string.Format("ChapterName{0}", index));

        // The star requirement is shown only for groups beyond the last unlocked one.
        if(index > GameManager.Instance.LastGroupLevelUnlocked)
        {
            lblStarToUnlock.gameObject.SetActive(true);
            lblStarToUnlock.text = string.Format(Localization.Get("ChapterUnlockDescription"), ConfigManager.Instance.ListGroupLevels[index].StarUnlock);
        }
        else
        {
            lblStarToUnlock.gameObject.SetActive(false);
        }
    }

    public void OnBackClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
    }

    public void OnPrevClick()
    {
        int count = ConfigManager.Instance.ListGroupLevels.Count;
        // Adding count before the modulo keeps the result non-negative and wraps it: with 5
        // groups, 0 goes to 4. These handlers only move the scroll view; the selection changes
        // when Update reads the new position.
        int index = (GameManager.Instance.SelectedGroupLevel + count - 1) % count;

        Utils.ScrollViewMove(ScrollView, ListGroupLevelItems[index].transform.localPosition, true);
    }

    public void OnNextClick()
    {
        int count = ConfigManager.Instance.ListGroupLevels.Count;
        // With 5 groups, 4 wraps to 0.
        int index = (GameManager.Instance.SelectedGroupLevel + 1) % count;

        Utils.ScrollViewMove(ScrollView, ListGroupLevelItems[index].transform.localPosition, true);
    }

}
