/// <summary>
/// Each screen with a class is loaded from the prefab GUI/Screens/[member name].
/// </summary>
public enum GAME_SCREEN
{
    None,
    LoginScreen,
    BattleScreen,
    StartScreen,
    OptionScreen,
    ChonManChoiScreen,
    MainScreen,
    KetQuaScreen,
    IntroScreen,
    GroupLvlScreen,
}

/// <summary>
/// SoundManager plays the clip at the same index in its list.
/// </summary>
public enum SOUND
{
    SLIDE_SOUND,
    BREAK_SOUND,
    WIN_SOUND,
    LOSE_SOUND,
    UI_SELECT_SOUND,
    BREAK_STAR_SOUND,
    END_CHARGE,
    START_CHARGE,
    CHARGING,
}

public enum LightColor
{
    WHITE,
    RED,
}

public enum ChauCayState
{
    NORMAL,
    LIGHT_WHITE,
    LIGHT_RED,
    FINISHED,
}

public enum OptionType
{
    SOUND_EFFECT,
    BACKGROUND_MUSIC,
}

public enum ERROR_CODE
{
    DISPLAY_MESSAGE,
}
