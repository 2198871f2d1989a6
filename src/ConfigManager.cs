/*
 * Holds the chapter and level configuration in a lazily created singleton. LitJson's JsonMapper
 * parses a JSON array into GroupLevelCfg objects, each with its own LevelCfg list, filling the
 * public properties by name. Reading a config also resets GameManager's per-group results to an
 * empty list and its MaxGroupLevel to zero, so results must be rebuilt after any reload.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;
using LitJson;

public class ConfigManager {

    //Singleton
    private static ConfigManager _instance;
    public List<GroupLevelCfg> ListGroupLevels;
    public List<string> ListGroupLevelItemBackgrounds;

    public ConfigManager()
    {
        ListGroupLevels = new List<GroupLevelCfg>();
        ListGroupLevelItemBackgrounds = new List<string>{ "gui2_item1", "gui2_item2", "gui2_item3", "gui2_item1", "gui2_item2" };
    }

    public static ConfigManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConfigManager();
                return _instance;
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public void ReadAllConfig(string level_txt)
    {
        ReadLevelConfig(level_txt);
    }

    public void ReadLevelConfig (string cfg_data)
	{
        // The previous list is replaced, not merged.
        ListGroupLevels = JsonMapper.ToObject<List<GroupLevelCfg>>(cfg_data);
        GameManager.Instance.ListGroupLevelResults = new List<GroupLevelResult>();
        GameManager.Instance.MaxGroupLevel = 0;
	}
}

public class GroupLevelCfg
{
    public string GroupName { get; set; }
    public int StarUnlock { get; set; }
    public List<LevelCfg> ListLevels { get; set; }
}

public class LevelCfg
{
    public string MapName { get; set; }
    public int Star { get; set; }
}
