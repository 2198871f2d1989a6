/*
 * Builds scene main for one run and wires it as a loaded scene would be. The host is reset with
 * the prefs path, and every static self-typed field is cleared before any object exists. Each root
 * is made inactive by Root and recorded in roots, then given its components and the controllers'
 * fields. Child objects hang under those roots and stay inactive with them. Every root is switched
 * on only at the end, so no component wakes while the wiring is still incomplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the host's part: builds what the game's scene "main" holds, inactive, wires the fields,
/// then activates it, as the engine loads a scene. Tests build their scene through it too.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Filled by Root during one Load and walked at its end; each Load replaces it, so roots of an
    /// earlier scene are never reactivated.
    /// </summary>
    static List<GameObject> roots;

    public static void Load(string prefsPath)
    {
        Host.Reset(prefsPath);
        // Runs before any root is activated, so singletons that components set when they wake
        // belong to this scene, not the last.
        ForgetSingletons();
        roots = new List<GameObject>();

        // The MainCamera tag is what Camera.main looks up, which Session.Drag relies on.
        GameObject board = Root("Main Camera", "MainCamera");
        Camera camera = board.AddComponent<Camera>();
        board.transform.position = new Vector3(0, 0, -10);
        Camera screenCamera = Root("ScreenCamera").AddComponent<Camera>();
        Root("ScreenContainer", "ScreenContainer");
        Root("PopupManager", "PopupManager").AddComponent<PopupManager>();

        GameObject sound = Root("SoundManager");
        // One silent one-second mono clip (44100 samples at 44100 Hz) per SOUND name, in enum
        // order, matching SoundManager's ListSounds[(int)sound] lookup.
        sound.AddComponent<SoundManager>().ListSounds = Enum.GetNames(typeof(SOUND)).Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToList();

        GameObject background = Root("BackgroundManager");
        background.AddComponent<BackgroundManager>().ListPatterns = Enumerable.Range(0, 5).Select(i => Child(background, "Pattern" + i)).ToList();

        GameObject music = Root("BackgroundMusicManager");
        // 44100 * 120 samples at 44100 Hz is a two-minute stereo clip.
        music.AddComponent<AudioSource>().clip = AudioClip.Create("music", 44100 * 120, 2, 44100, false);
        music.AddComponent<BackgroundMusicManager>();

        GameObject game = Root("InGameController");
        InGameController controller = game.AddComponent<InGameController>();
        controller.Camera = camera;
        controller.MapContainer = Child(game, "MapContainer");
        GameObject slice = Child(game, "SliceLine");
        slice.layer = LayerMask.NameToLayer("SliceLine");
        BoxCollider2D box = slice.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.8f, 0.02f);
        // With width 0.8 and offset x 0.4, the box spans local x 0 to 0.8 and y 0.01 to 0.03.
        box.offset = new Vector2(0.4f, 0.02f);
        slice.AddComponent<MeshRenderer>();
        controller.SliceLine = slice.AddComponent<SliceLineController>();
        controller.SliceLine.ListPivots = new List<GameObject> { Child(slice, "Pivot0"), Child(slice, "Pivot1") };
        // Both pivots sit at x 0.4, the box's centre, one unit above and below it.
        controller.SliceLine.ListPivots[0].transform.localPosition = new Vector3(0.4f, 1, 0);
        controller.SliceLine.ListPivots[1].transform.localPosition = new Vector3(0.4f, -1, 0);
        GameObject trail = Child(game, "SliceTrail");
        trail.AddComponent<TrailRenderer>();
        controller.SliceLineStart = Child(trail, "SliceLineStart");
        controller.SliceLineEnd = Child(game, "SliceLineEnd");
        controller.SliceImpactParticle = Child(game, "SliceImpactParticle");
        controller.SliceImpactParticle.AddComponent<ParticleSystem>();
        controller.ListCongTacSprites = new List<Sprite> { new Sprite { name = "congtac_open" }, new Sprite { name = "congtac_close" } };
        controller.ListBorders = new List<SpriteRenderer> { Child(game, "Border").AddComponent<SpriteRenderer>() };
        controller.DefaultMesh = Child(game, "DefaultMesh").AddComponent<MeshRenderer>();
        GameObject light = Child(game, "LightController");
        controller.LightController = light.AddComponent<LightController>();
        controller.LightController.SliceHitPoints = Enumerable.Range(0, 8).Select(i => Child(game, "SliceHitPoint" + i)).ToList();

        Root("GameManager").AddComponent<GameManager>().ScreenCamera = screenCamera;
        Root("IAPManager").AddComponent<IAPManager>();
        Root("PlayMovieManager").AddComponent<PlayMovieManager>();

        // Set before activation, so components that read the level name as they wake see main.
        Application.loadedLevelName = "main";
        foreach (GameObject root in roots)
        {
            // Roots wake in the order Root created them, so the sound and background managers come
            // before InGameController and GameManager.
            root.SetActive(true);
        }
    }

    static GameObject Root(string name, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // Children made by Child inherit this inactive state, so their components also wait for
        // the final activation.
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A new scene starts the game's singletons afresh, as a new run of the program does.</summary>
    static void ForgetSingletons()
    {
        // Scans every type without a namespace in GameManager's assembly and nulls each static
        // field whose type is exactly its declaring type, skipping readonly and const fields. For
        // example, the hidden backing field of SoundManager.Instance has type SoundManager, so it
        // is cleared.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => t.Namespace == null))
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
    }
}
