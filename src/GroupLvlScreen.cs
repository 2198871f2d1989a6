/*
 * Builds one GroupLevelItem per configured group inside a grid, the same way the chapter-selection
 * screen does, but without scroll tracking or selection. It re-initializes the items each time it
 * is shown, and Back returns to the start screen.
 */
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class GroupLvlScreen : ScreenBase {

    public UIScrollView ScrollView;
    public UIGrid Grid;

    public List<GroupLevelItem> ListGroupLevelItems { get; set; }

	void Awake () 
    {
        NGUITools.DestroyChildren(Grid.transform);

        ListGroupLevelItems = new List<GroupLevelItem>();

        for(int i = 0; i < ConfigManager.Instance.ListGroupLevels.Count; i++)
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

	}

    override public void OnActive()
    {
        base.OnActive();
        // On every activation, each item is initialized again with -1 instead of its index.
        foreach(var item in ListGroupLevelItems)
        {
            item.Init(-1);
        }
    }

    public void OnBackClick()
    {
        ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
    }
	

}
