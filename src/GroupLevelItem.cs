/*
 * Fills a level-select group: with an index it binds that group's level items to the grid, and
 * without one it re-reads lock and star state for the stored group.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupLevelItem : MonoBehaviour
{
    public List<ManChoiItem> ListLevelItems;
    public UIGrid Grid;

    public int Index
    {
        get; set;
    }

    public void Init(int index = -1)
    {
        if (index >= 0)
        {
            Index = index;
            GroupLevelCfg groupLevelCfg = ConfigManager.Instance.ListGroupLevels[index];
            for (int i = 0; i < groupLevelCfg.ListLevels.Count; i++)
            {
                ManChoiItem item = ListLevelItems[i];
                item.transform.parent = Grid.transform;
                item.Init(index, i);
            }

            Grid.Reposition();
        }
        else
        {
            foreach (var item in ListLevelItems)
            {
                // The level index defaults to -1 here, so each ManChoiItem only refreshes its
                // state.
                item.Init(Index);
            }
        }
    }
}
