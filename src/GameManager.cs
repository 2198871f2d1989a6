/*
 * Bootstraps the game and holds the player's progress. Awake sets the instance and notifies
 * ScreenManager, then Init loads level configs and localization from Resources, restores the
 * language and the saved progress lists from PlayerPrefs, and finally initialises ScreenManager.
 * Configs must load before LoadResult, which pads the saved star results to the configured group
 * and level counts. SaveResult writes the three progress lists back as JSON, while language
 * settings go to PlayerPrefs as soon as they change.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.Analytics;
public enum ELanguage
{
	ENGLISH, VIETNAMESE, CHINESE,
}
public class GameManager : MonoBehaviour
{
    public static int GAMER_VERSION = 10000;

    public Camera ScreenCamera;

	public static GameManager Instance { get; set; }

	public ELanguage Language { get; set; }
	public bool IsSelectedLanguage { get; set; }
	/// <summary>
	/// Each language's display name is written in that language.
	/// </summary>
	public static Dictionary<ELanguage, string> LanguageTitles = new Dictionary<ELanguage, string>()
	{
		{ELanguage.ENGLISH, "ENGLISH"}, {ELanguage.VIETNAMESE, "TIẾNG VIỆT"}, {ELanguage.CHINESE, "中文"},
	};

    public int SelectedGroupLevel { get; set; }
    public int SelectedLevel { get; set; }
    public int MaxGroupLevel { get; set; }

    public List<int> ListMaxLevels { get; set; }
    public List<bool> ListUnlockedGroups { get; set; }

    public List<GroupLevelResult> ListGroupLevelResults { get; set; }

	/// <summary>
	/// Scans from the last group down and returns the highest index whose StarUnlock is met by the
	/// star total; if none from 1 up qualifies it returns 0. For example, StarUnlock values 0, 10
	/// and 25 with 12 stars give 1.
	/// </summary>
	public int LastGroupLevelUnlocked
	{
		get
		{
			var star = StarCount;
			for (var i = ConfigManager.Instance.ListGroupLevels.Count - 1; i > 0; i--)
			{
				if (ConfigManager.Instance.ListGroupLevels[i].StarUnlock <= star)
				{
					return i;
				}
			}
			return 0;
		}
	}

    /// <summary>
    /// Sums the stars of every saved level result, read through the static Instance.
    /// </summary>
    public int StarCount
    {
        get
        {
            var star = 0;
            foreach(var group in Instance.ListGroupLevelResults)
            {
                foreach(var level in group.ListLevelResults)
                {
                    star += level.StarCount;
                }
            }

            return star;
        }
    }

    public int TotalStar
    {
        get
        {
            // Uses group 0's level count for every group, at three stars each; for example, 4
            // groups of 20 levels give 240.
            return ConfigManager.Instance.ListGroupLevels.Count * ConfigManager.Instance.ListGroupLevels[0].ListLevels.Count * 3;
        }
    }

	void Awake()
	{
		Instance = this;
		ScreenManager.Instance.OnLoadScene();
		Init();
	}

    public void Init()
    {
        QualitySettings.vSyncCount = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LoadAllConfig();
        LoadAllLocalization();
        LoadResult();
		ScreenManager.Instance.Init();
    }

    private void LoadAllConfig()
    {
        var folder_path = "Configs";

        var level_configs = Resources.Load(folder_path + "/LevelConfigs") as TextAsset;
        ConfigManager.Instance.ReadAllConfig(level_configs.text);
    }

    private void LoadAllLocalization()
    {
        var localization = Resources.Load<TextAsset>("Localization");
        Localization.LoadCSV(localization, true);
    }

    private void LoadResult()
    {
        // Missing keys read as 0, so a first launch gives IsSelectedLanguage false and ENGLISH,
        // the enum's first value; passing false leaves the saved flag untouched.
        IsSelectedLanguage = PlayerPrefs.GetInt("IsSelectedLanguage") > 0;
        SetLanguage((ELanguage)PlayerPrefs.GetInt("Language"), false);

        var max_level_string = PlayerPrefs.GetString("ListMaxLevel");
        if (!string.IsNullOrEmpty(max_level_string))
        {
            // A saved max-level list is used as stored and isn't resized to the current group
            // count.
            ListMaxLevels = JsonMapper.ToObject<List<int>>(max_level_string);
        }
        else 
        {
            ListMaxLevels = new List<int>();
            for (int i = 0; i < ConfigManager.Instance.ListGroupLevels.Count; i++)
            {
                ListMaxLevels.Add(0);
            }
        }

        var result_data_string = PlayerPrefs.GetString("ResultData");
        if (!string.IsNullOrEmpty(result_data_string))
        {
            ListGroupLevelResults = JsonMapper.ToObject<List<GroupLevelResult>>(result_data_string);
        }
        else
        {
            ListGroupLevelResults = new List<GroupLevelResult>();
        }

        // Pads saved results so every configured group and level has an entry, with new levels at
        // zero stars; extra saved entries are kept.
        for (int i = 0; i < ConfigManager.Instance.ListGroupLevels.Count; i++)
        {
            if (ListGroupLevelResults.Count <= i)
            { 
                ListGroupLevelResults.Add(new GroupLevelResult());
            }
            
            for (int j = 0; j < ConfigManager.Instance.ListGroupLevels[i].ListLevels.Count; j++)
            {
                if (ListGroupLevelResults[i].ListLevelResults.Count <= j)
                {
                    var level = new LevelResult();
                    level.StarCount = 0;
                    ListGroupLevelResults[i].ListLevelResults.Add(level);
                }
            }
        }

        var unlocked_group_string = PlayerPrefs.GetString("UnlockedGroup");
        if (!string.IsNullOrEmpty(unlocked_group_string))
        {
            // As with ListMaxLevels, a saved list is used as stored and isn't resized.
            ListUnlockedGroups = JsonMapper.ToObject<List<bool>>(unlocked_group_string);
        }
        else
        {
            ListUnlockedGroups = new List<bool>();
            for (int i = 0; i < ConfigManager.Instance.ListGroupLevels.Count; i++)
            {
                ListUnlockedGroups.Add(false);
            }
        }
    }

    public void SaveResult()
    {
        PlayerPrefs.SetString("ResultData", JsonMapper.ToJson(ListGroupLevelResults));
        PlayerPrefs.SetString("ListMaxLevel", JsonMapper.ToJson(ListMaxLevels));
        PlayerPrefs.SetString("UnlockedGroup", JsonMapper.ToJson(ListUnlockedGroups));
        // PlayerPrefs.Save writes to disk now instead of waiting for quit.
        PlayerPrefs.Save();
    }

    public void SetLanguage(ELanguage language, bool click)
	{
		if (click)
		{
			IsSelectedLanguage = true;
			PlayerPrefs.SetInt("IsSelectedLanguage", 1);
		}
		Language = language;
		// Localization receives the enum name, for example "VIETNAMESE", as its language key.
		Localization.language = Language.ToString();
		// This stores the enum's integer value, so reordering ELanguage would change what saved
		// values mean.
		PlayerPrefs.SetInt("Language", (int)Language);
	}

	public void SendAnalytics(string event_name, Dictionary<string, object> datas)
	{
		Analytics.CustomEvent(event_name, datas);
	}
}

/// <summary>
/// A new group starts with an empty level list, which LoadResult's padding then fills.
/// </summary>
public class GroupLevelResult
{
    public GroupLevelResult()
    {
        ListLevelResults = new List<LevelResult>();
    }
    public List<LevelResult> ListLevelResults { get; set; }

    public int TotalStars
    {
        get
        {
            var total_stars = 0;
            foreach(var level in ListLevelResults)
            {
                total_stars += level.StarCount;
            }
            return total_stars;
        }
    }
}

public class LevelResult
{
    public LevelResult()
    {
        
    }
    public int StarCount { get; set; }
}
