/*
 * Base for the screens that ScreenManager shows. It carries each screen's id and background
 * pattern and offers activation hooks. OnActive runs firstTimeInit once per instance and then
 * applies PatternID, so subclasses call base.OnActive first.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour {

    public GAME_SCREEN screenId;
    public int PatternID;
    private bool isFirstTimeInitialized = false;

    virtual public void Awake()
    {

    }

    virtual public void OnActive()
    {
        if (!isFirstTimeInitialized)
        {
            isFirstTimeInitialized = true;
            firstTimeInit();
        }
        BackgroundManager.Instance.SetPattern(PatternID);
    }

    virtual public void OnDeactive()
    {

    }

    virtual protected void firstTimeInit()
    {

    }
}
