/*
 * Keeps one instance of each screen in a lazily created singleton. Screens are instantiated from
 * prefabs under Resources/GUI/Screens, named after their GAME_SCREEN value, and parented to
 * ScreenContainer. OnLoadScene must set the container before screens are loaded or Init runs.
 * SetScreen loads a screen on first use, deactivates the current one, activates the new one, and
 * tracks the previous screen for GoBackLastScreen. Init destroys all screens so that later
 * requests rebuild them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class ScreenManager
{
    #region GUI

    public Transform ScreenContainer;

    private Dictionary<GAME_SCREEN, ScreenBase> SCREENS = new Dictionary<GAME_SCREEN, ScreenBase>();

    #endregion

    private GAME_SCREEN _currentScreen = GAME_SCREEN.None;
    private GAME_SCREEN _lastScreen = GAME_SCREEN.LoginScreen;

    #region static variables

    private static ScreenManager _instance = null;

    public static ScreenManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ScreenManager();
            }
            return _instance;
        }
    }

    #endregion

    #region properties

    public GAME_SCREEN CurrentScreen
    {
        get { return _currentScreen; }
        private set { _currentScreen = value; }
    }

    public GAME_SCREEN LastScreen
    {
        get { return _lastScreen; }
        private set { _lastScreen = value; }
    }

    #endregion

    public void OnLoadScene()
    {
        if (Application.loadedLevelName == "main")
        {
            // Only the scene named main is searched for a container; in any other scene,
            // ScreenContainer keeps its previous value.
            ScreenContainer = GameObject.FindGameObjectWithTag("ScreenContainer").transform;
        }
    }

    public void Init()
    {
        // The search includes inactive screens, which is all but the current one. Destroy takes
        // effect at frame end, and the cleared map and None current screen make the next SetScreen
        // load a fresh copy.
        ScreenBase[] screens = ScreenContainer.GetComponentsInChildren<ScreenBase>(true);

        foreach (var screen in screens)
        {
            if (screen != null)
            {
                GameObject.Destroy(screen.gameObject);
            }
        }
        SCREENS.Clear();
        CurrentScreen = GAME_SCREEN.None;
    }

    private ScreenBase LoadScreen(GAME_SCREEN screenName)
    {
        UnityEngine.Object asset = Resources.Load("GUI/Screens/" + screenName.ToString());
        // A missing prefab, or one without a ScreenBase, returns null and records nothing.
        if (asset == null) return null;

        GameObject screenObj = (GameObject)UnityEngine.Object.Instantiate(asset);
        if (screenObj == null) return null;

        // Assigning parent keeps the world position, so the prefab's local position is saved first
        // and restored afterwards.
        var pos = screenObj.transform.localPosition;
        screenObj.transform.parent = ScreenContainer;
        screenObj.transform.localPosition = pos;
        screenObj.transform.localScale = Vector3.one;
        
        ScreenBase screen = screenObj.GetComponent<ScreenBase>();

        if (screen == null)
        {
            return null;
        }

        // A repeated load replaces the entry in the map, while the older object stays in the
        // scene.
        if (SCREENS.ContainsKey(screenName))
        {
            SCREENS[screenName] = screen;
        }
        else
        {
            SCREENS.Add(screenName, screen);
        }

        // New screens start inactive until SetScreen shows them.
        screenObj.SetActive(false);
        return screen;
    }

    public ScreenBase GetScreen(GAME_SCREEN screen, bool isForceLoad = true)
    {
        if (!SCREENS.ContainsKey(screen))
        {
            if (isForceLoad)
                LoadScreen(screen);
            else
                return null;
        }

        return SCREENS[screen];
    }
    

    public void SetScreen(GAME_SCREEN screen)
    {
        if (!SCREENS.ContainsKey(screen))
        {
            LoadScreen(screen);
        }

        // Asking for the current screen still loads it if needed, but changes nothing else.
        if (CurrentScreen == screen) return;

        ScreenBase oldScreen = null;
        // Before any screen is shown, CurrentScreen is None, so TryGetValue finds nothing to
        // deactivate unless a screen was stored under None.
        SCREENS.TryGetValue(CurrentScreen, out oldScreen);

        if (oldScreen != null)
        {
            oldScreen.OnDeactive();
            oldScreen.gameObject.SetActive(false);
        }

        // The object is activated before OnActive so that screens can start coroutines there,
        // which Unity refuses on inactive objects.
        SCREENS[screen].gameObject.SetActive(true);

        SCREENS[screen].OnActive();

        // Leaving BattleScreen does not overwrite LastScreen, so GoBackLastScreen skips over it.
        // Before any change, LastScreen is LoginScreen.
        if (CurrentScreen != GAME_SCREEN.BattleScreen)
            LastScreen = CurrentScreen;
        
        CurrentScreen = screen;
    }

    public static ScreenBase getScreen(GAME_SCREEN screen)
    {
        if (Instance != null)
        {
            return Instance.GetScreen(screen, true);
        }
        return null;
    }

    public static void GoBackLastScreen()
    {
        if (Instance != null)
        {
            Instance.SetScreen(Instance.LastScreen);
        }
    }
}
