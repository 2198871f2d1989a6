/*
 * Game screen around a level. Activation sets the background for the selected group and asks
 * InGameController to load the map; deactivation is passed on to InGameController. The screen
 * toggles between the in-game menu bar and an expanded menu group, which the menu button or Escape
 * opens and the cancel button closes. Init refreshes the level label, energy and stars, and hides
 * any toast.
 */
using UnityEngine;

public class MainScreen : ScreenBase {

    public static MainScreen Instance { get; set; }

    public GameObject Menu2Gr;
    public GameObject MenuGr;

    public GameObject btnCheat;
    public GameObject btnDebug;

    public UILabel lblLevel;

    public EnergyManager Energy;

    public System.Collections.Generic.List<StarItem> ListStars;

    override public void Awake()
    {
        base.Awake();
        Instance = this;
        btnCheat.SetActive(false);
    }

    override public void OnActive()
    {
        base.OnActive();
        // Every activation starts with the expanded menu closed.
        Menu2Gr.SetActive(false);
        MenuGr.SetActive(true);

        BackgroundManager.Instance.SetBackground(GameManager.Instance.SelectedGroupLevel, true);
        InGameController.Instance.LoadMap();
    }

    public void Init()
    {
        // The label shows the group and level, both one-based: group 0, level 4 shows 1-5.
        lblLevel.text = string.Format("{0}-{1}", GameManager.Instance.SelectedGroupLevel + 1, GameManager.Instance.SelectedLevel + 1);

        Menu2Gr.SetActive(false);
        MenuGr.SetActive(true);
        // Energy and stars are set up only when a map is loaded.
        if (InGameController.Instance.CurrentMap != null)
        {
            Energy.Init();
            foreach(var star in ListStars)
            {
                star.Show();
            }
        }
        ToastPopup.Hide();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnMenuClick();
        }
    }

    override public void OnDeactive()
    {
        base.OnDeactive();
        InGameController.Instance.OnDeactive();
    }

    void InitAllReflect()
    {
        SpriteRenderer[] list = FindObjectsOfType<SpriteRenderer>();      // finds all SpriteRenderer in the current scene
        foreach (SpriteRenderer sr in list)
        {
            if (sr.gameObject.layer == LayerMask.NameToLayer("Reflect"))
            {

            }
        }
    }

    public void OnMenuClick()
    {
        Menu2Gr.SetActive(true);
        MenuGr.SetActive(false);
    }

    public void OnRetryNewClick()
    {
        InGameController.Instance.IsPlaying = false;
        InGameController.Instance.LoadMap();
    }

    public void OnHomeClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.ChonManChoiScreen);
    }

    public void OnCancelClick()
    {
        Menu2Gr.SetActive(false);
        MenuGr.SetActive(true);
    }

    public void OnCheatClick()
    {
    }
}
