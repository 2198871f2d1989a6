/*
 * Runs one level of the slicing game: it loads the selected map prefab, turns mouse drags into
 * slice lines, counts slices against the map's limits and scores the result. LoadMap calls Init to
 * reset counters and effects, then instantiates the map and sets IsPlaying, which gates Update and
 * FixedUpdate. Each successful cut goes through OnSliceSuccess, which updates energy and stars.
 * OnEndGame fixes the final stars and score, sends analytics and switches to the result screen
 * after an optional delay, while OnDeactive tears the level down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameController : MonoBehaviour
{
    public Camera Camera;

    public GameObject MapContainer;

    public SliceLineController SliceLine;

    public GameObject SliceLineStart;
    public GameObject SliceLineEnd;
    public GameObject SliceImpactParticle;

    public List<Sprite> ListCongTacSprites;
    public List<SpriteRenderer> ListBorders;
    public MeshRenderer DefaultMesh;

    public LightController LightController;

    public Color32 LIGHT_WHITE_COLOR = new Color32(165, 165, 165, 190);
    public Color32 LIGHT_RED_COLOR = new Color32(255, 0, 0, 200);

    /// <summary>
    /// Fixed z given to every slice marker position.
    /// </summary>
    float depth = -3f;
    #region Property

    public static InGameController Instance
    {
        get; set;
    }

    /// <summary>
    /// True with no map loaded, which keeps Update from reading input before LoadMap; otherwise
    /// true once SliceCount reaches MaxSlice[0], the total allowed slices.
    /// </summary>
    public bool IsMaxSlice
    {
        get
        {
            if(CurrentMap == null)
            {
                return true;
            }
            return SliceCount >= CurrentMap.MaxSlice[0];
        }
    }

    public ChauCayController ChauCay
    {
        get; set;
    }

    public bool IsPlaying
    {
        get; set;
    }

    public MapController CurrentMap
    {
        get; set;
    }

    public int SliceCount
    {
        get; set;
    }

    public int StarCount
    {
        get; set;
    }

    public int Score
    {
        get; set;
    }

    public bool HasSliced
    {
        get; set;
    }

    /// <summary>
    /// Seconds of play accumulated in FixedUpdate; it feeds the time part of the score.
    /// </summary>
    float TotalTime
    {
        get; set;
    }

    public LightColor CurrentLightColor
    {
        get; set;
    }
    Vector3 StartPoint
    {
        get; set;
    }

    Vector3 EndPoint
    {
        get; set;
    }

    #endregion

    #region Interface Interactive


    /// <summary>
    /// Removes any MapController objects already in the scene so only maps loaded by LoadMap exist,
    /// then hides this controller until LoadMap reactivates it.
    /// </summary>
    void Awake()
    {
        Instance = this;

        MapController[] maps = FindObjectsOfType<MapController>();
        foreach (var map in maps)
        {
            Destroy(map.gameObject);
        }

        gameObject.SetActive(false);

        foreach(var border in ListBorders)
        {
            border.sortingOrder = 2;
        }
    }
    public void Init()
    {
        // Stops coroutines on this object and on GameManager so trails or end-game waits from a
        // previous level cannot run into the new one.
        StopAllCoroutines();
        GameManager.Instance.StopAllCoroutines();

        NGUITools.DestroyChildren(MapContainer.transform);

        Score = 0;
        // Every level starts at the full three stars; OnSliceSuccess only lowers this.
        StarCount = 3;
        SliceCount = 0;
        TotalTime = 0f;

        HasSliced = false;

        LightController.gameObject.SetActive(true);
        LightController.Init();

        SliceLineStart.SetActive(false);
        SliceLine.gameObject.SetActive(false);
        SliceLine.Init();
        SliceLineEnd.SetActive(false);

        var trail = SliceLineStart.transform.parent.GetComponentInChildren<TrailRenderer>();
        trail.sortingOrder = 5;

        SliceImpactParticle.SetActive(false);

        // Tutorial pages are tied to fixed zero-based group/level pairs: the first three levels of
        // group 0 and the first level of groups 1 and 2.
        if (GameManager.Instance.SelectedGroupLevel == 0 && GameManager.Instance.SelectedLevel == 0)
        {
            TutorialPopup.Show(0);
        }
        else if (GameManager.Instance.SelectedGroupLevel == 0 && GameManager.Instance.SelectedLevel == 1)
        {
            TutorialPopup.Show(1);
        }
        else if (GameManager.Instance.SelectedGroupLevel == 0 && GameManager.Instance.SelectedLevel == 2)
        {
            TutorialPopup.Show(4);
        }
        else if(GameManager.Instance.SelectedGroupLevel == 1 && GameManager.Instance.SelectedLevel == 0)
        {
            TutorialPopup.Show(2);
        }
        else if (GameManager.Instance.SelectedGroupLevel == 2 && GameManager.Instance.SelectedLevel == 0)
        {
            TutorialPopup.Show(3);
        }
    }

    /// <summary>
    /// The play timer starts only after the first successful cut and stops once the slice limit is
    /// reached.
    /// </summary>
    void FixedUpdate()
    {
        if(HasSliced == false)
        {
            return;
        }

        if(IsPlaying == false)
        {
            return;
        }

        if(IsMaxSlice == true)
        {
            return;
        }

        TotalTime += Time.fixedDeltaTime;
    }

    void Update()
    {
        if (IsPlaying == false)
        {
            return;
        }

        if(IsMaxSlice == true)
        {
            return;
        }

        // On press, record the start point, notify any open tutorial, and place the start marker,
        // an empty line and the end marker at that point.
        if (Input.GetMouseButtonDown(0))
        {
            StartPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if(TutorialPopup.Instance != null)
            {
                TutorialPopup.Instance.OnClick();
            }

            SliceLineStart.SetActive(true);
            SliceLineStart.transform.parent.position = new Vector3(StartPoint.x, StartPoint.y, depth);
            SliceLine.gameObject.SetActive(true);
            SliceLine.transform.localScale = Vector3.zero;
            SliceLine.transform.position = new Vector3(StartPoint.x, StartPoint.y, depth);
            SliceLine.Init();

            SliceLineEnd.SetActive(true);
            SliceLineEnd.transform.position = new Vector3(StartPoint.x, StartPoint.y, depth);

            HideGuideLight();
        }
        // While the button is held, the end marker follows the pointer and the line is stretched
        // between both markers.
        if (Input.GetMouseButton(0))
        {
            EndPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            SliceLineEnd.transform.position = new Vector3(EndPoint.x, EndPoint.y, depth);
            SliceLine.SetSize(SliceLineStart.transform.position, SliceLineEnd.transform.position);
        }

        if (Input.GetMouseButtonUp(0))
        {
            // A cut is attempted only if the line reports it can slice and touches something; the
            // slice itself runs 0.15 s later, after the trail starts, and counts only if
            // SpriteSlicer2D reports a cut.
            if (SliceLine.IsCanSlice == true && SliceLine.HasSlicingObject == true)
            {
                StartCoroutine(CoShowSliceTrail());

                SoundManager.Instance.Play(SOUND.SLIDE_SOUND);

                Utils.DoAction(() =>
                {
                    if (SpriteSlicer2D.SliceAllSprites(StartPoint, EndPoint))
                    {
                        OnSliceSuccess();
                    }
                }, 0.15f);
            }

            // The line is hidden on every release, whether or not a cut happened.
            SliceLineStart.SetActive(false);
            SliceLine.Init();
            SliceLine.gameObject.SetActive(false);
            SliceLineEnd.SetActive(false);

            HideGuideLight();
        }
    }

    /// <summary>
    /// Sweeps the trail's parent from one unit behind the start along the drag direction, one unit
    /// per step, at most once a frame. For a 4-unit drag the path is 5 units, so it takes 5 steps.
    /// </summary>
    IEnumerator CoShowSliceTrail()
    {
        float distance = 0;
        Vector3 direction = (SliceLineEnd.transform.position - SliceLineStart.transform.parent.position).normalized;
        Vector3 start_point = SliceLineStart.transform.parent.position - direction * 1f;
        Vector3 end_point = SliceLineEnd.transform.position;
        SliceLineStart.transform.parent.position = start_point;

        while(distance < Vector3.Distance(start_point, end_point))
        {
            yield return new WaitForSeconds(0.001f);

            SliceLineStart.transform.parent.position += direction;
            distance += direction.magnitude;
        }
    }

    #endregion

    #region Process
    public void LoadMap()
    {
        gameObject.SetActive(true);

        Init();

        GroupLevelCfg groupCfg = ConfigManager.Instance.ListGroupLevels[GameManager.Instance.SelectedGroupLevel];
        LevelCfg levelCfg = groupCfg.ListLevels[GameManager.Instance.SelectedLevel];
        // Map prefabs live under Resources by 1-based group folder: group index 0 loads
        // Maps/Group1/ followed by the level's MapName.
        string str_map = string.Format("Maps/Group{0}/{1}", GameManager.Instance.SelectedGroupLevel + 1, levelCfg.MapName);
        GameObject map = Instantiate(Resources.Load(str_map)) as GameObject;
        map.transform.parent = MapContainer.transform;
        map.transform.localPosition = Vector3.zero;
        map.transform.localRotation = Quaternion.identity;
        CurrentMap = map.GetComponent<MapController>();

        CurrentLightColor = CurrentMap.StartLightColor;

        CurrentMap.Init();

        if(SoundManager.Instance.IsPlayBackgroundMusic == true)
        {
            BackgroundMusicManager.Instance.UpdateMusic();
        }

        if(SoundManager.Instance.IsPlaySoundEffects == true)
        {
            SoundManager.Instance.StopChargingSound();
        }

        MainScreen.Instance.Init();

        ChauCay = FindObjectOfType<ChauCayController>();

        // Set last, so input and timing start only once the map and UI are ready.
        IsPlaying = true;
    }



    public void OnSliceSuccess()
    {
        HasSliced = true;
        SliceCount++;

        HideGuideLight();

        if (CurrentMap != null)
        {
            // Energy falls linearly with slices, using integer division: with MaxSlice[0] = 3, one
            // slice gives 100 - 33 = 67.
            int energy = 100 - (SliceCount * 100 / CurrentMap.MaxSlice[0]);
            MainScreen.Instance.Energy.Set(energy);

            // Steps i down from 2 while SliceCount exceeds MaxSlice[i], giving stars i + 1. With
            // MaxSlice {5, 4, 3}, 3 slices keep 3 stars, 4 give 2 and 5 give 1.
            int i = 2;
            for (; SliceCount > CurrentMap.MaxSlice[i] && i > 0; i--) ;
            // Stars only drop; on a drop the star at the new count is hidden, so going from 3 to 2
            // hides ListStars[2].
            if (i + 1 < StarCount)
            {
                StarCount = i + 1;
                MainScreen.Instance.ListStars[StarCount].Hide();
            }
        }

        // Out of slices: the level counts as lost after 4 s unless something else ended it first
        // and cleared IsPlaying.
        if(IsMaxSlice == true)
        {
            Utils.DoAction(() =>
            {
                if (IsPlaying) OnEndGame(false, false);
            }, 4f);
        }
    }

    public void OnEndGame(bool win, bool wait)
    {
        if(SoundManager.Instance.IsPlaySoundEffects == true)
        {
            SoundManager.Instance.StopChargingSound();
        }

        if (win)
        {
            // Same star rule as OnSliceSuccess, recomputed from the final SliceCount.
            int i = 2;
            for (; SliceCount > CurrentMap.MaxSlice[i] && i > 0; i--) ;

            StarCount = i + 1;
            // Example: 3 stars, MaxSlice[2] = 3, 2 slices and 12.7 s give 30000 + 1000 + 100 * 18
            // = 32800; slow or over-limit runs can go negative and are clamped to 0.
            Score = 10000 * StarCount + 1000 * (CurrentMap.MaxSlice[2] - SliceCount) + 100 * (30 - (int)TotalTime);
            if (Score < 0)
                Score = 0;
        }
        else
        {
            StarCount = 0;
            Score = 0;
        }

        //SEND ANALYTICS
        GameManager.Instance.SendAnalytics("GameOver", new Dictionary<string, object>()
                                                        {
                                                            { "level", string.Format("{0}-{1}", 
                                                                GameManager.Instance.SelectedGroupLevel + 1, GameManager.Instance.SelectedLevel + 1) },
                                                            { "star", StarCount },
                                                            { "score", Score },
                                                            { "time", TotalTime }
                                                        });
        // Cleared before the wait so the pending out-of-slices callback and further input stop at
        // once.
        IsPlaying = false;

        // Delay before the result screen when asked for: 3.5 s after a win, 2 s after a loss, none
        // otherwise.
        StartCoroutine(CoEndGame(wait == true ? (win == true ? 3.5f : 2f) : 0));
    }

    #endregion
    IEnumerator CoEndGame(float wait_time)
    {
        yield return new WaitForSeconds(wait_time);

        ScreenManager.Instance.SetScreen(GAME_SCREEN.KetQuaScreen);

        LightController.gameObject.SetActive(false);
    }

    public void HideGuideLight()
    {
        LightController.GuideLight.SetActive(false);

    }

    /// <summary>
    /// Hides the level, cancels its coroutines and removes the loaded map.
    /// </summary>
    public void OnDeactive()
    {
        gameObject.SetActive(false);

        StopAllCoroutines();

        NGUITools.DestroyChildren(MapContainer.transform);

        if(SoundManager.Instance.IsPlaySoundEffects == true)
        {
            SoundManager.Instance.StopChargingSound();
        }
    }
}
