/*
 * Turns one typed line into input for the running game and advances the host by frames so the game
 * reacts before the next line. Tap looks objects up by a name path, matched from the leaf upward
 * with Unity's clone suffix removed. Drag feeds mouse positions through Host. Show prints the
 * current screen, active popups, light beams and sliced pieces.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Runs typed lines against the running game: tap NAME [N], drag X1 Y1 X2 Y2, key escape,
/// wait SECONDS, show, quit. Returns false when the game should end.
/// </summary>
public static class Session
{
    public static bool Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces make no empty words; a blank line returns
        // true without running a frame.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "tap":
                // A name is required, and N defaults to 1; N is parsed with the current culture.
                Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "drag":
                // Exactly the first four numbers are used, parsed with the invariant culture so
                // the decimal point is '.' in any locale.
                float[] p = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                Drag(new Vector3(p[0], p[1], 0), new Vector3(p[2], p[3], 0));
                break;
            case "key":
                // Any argument after key is ignored; Escape is always pressed, then one frame
                // runs.
                Host.PressKey(KeyCode.Escape);
                Host.Frame();
                break;
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        // Once the host has quit, every command ends the loop except show, so the final state can
        // still be printed.
        return !Host.HasQuit || words[0] == "show";
    }

    /// <summary>
    /// "(Clone)" is 7 characters, so "Pin(Clone)" gives "Pin"; only one suffix is removed.
    /// </summary>
    static string Bare(string name) { return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name; }

    static bool Matches(Transform t, string[] path)
    {
        // Walks the path from its last element up through the parents, so "Popup/OK" matches an
        // object named OK under one named Popup, whatever lies above. A null transform means the
        // path is deeper than the hierarchy.
        for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || Bare(t.name) != path[i]) return false;
        return true;
    }

    /// <summary>NGUI's click: OnClick on the Nth active object of that name or path end, unless its button is disabled.</summary>
    public static void Tap(string name, int nth = 1)
    {
        // The nth match in FindObjectsOfType's order is taken; because Skip treats zero or
        // negative counts as no skip, any N of 1 or less gives the first match.
        GameObject target = Object.FindObjectsOfType<Transform>().Where(t => Matches(t, name.Split('/'))).Select(t => t.gameObject).Skip(nth - 1).FirstOrDefault();
        UIButton button = target == null ? null : target.GetComponent<UIButton>();
        if (target == null) Console.WriteLine("Nothing to tap: " + name);
        else if (button != null && !button.isEnabled) Console.WriteLine("Disabled: " + name);
        else target.SendMessage("OnClick");
        // A frame runs even when nothing was tapped.
        Host.Frame();
    }

    /// <summary>A finger drag on the board, in world units: press, move over some frames, release.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        Camera camera = Camera.main;
        // i runs from 0 to 12, while Vector3.Lerp clamps i / 10 to 1. That gives 13 pressed
        // frames, with steps 10 to 12 held at to, then one release frame.
        for (int i = 0; i <= 12; i++)
        {
            Host.SetMouse(Host.WorldToScreen(camera, Vector3.Lerp(from, to, i / 10f)), true);
            Host.Frame();
        }
        Host.SetMouse(Host.WorldToScreen(camera, to), false);
        Host.Frame();
    }

    public static void Show()
    {
        ScreenBase screen = ScreenManager.Instance.GetScreen(ScreenManager.Instance.CurrentScreen, false);
        Console.WriteLine("screen: " + ScreenManager.Instance.CurrentScreen);
        if (screen != null) ShowWidgets(screen.transform, "");
        foreach (Transform popup in PopupManager.instance.transform)
        {
            if (!popup.gameObject.activeInHierarchy) continue;
            Console.WriteLine("popup: " + Bare(popup.name));
            ShowWidgets(popup, "  ");
        }
        InGameController game = InGameController.Instance;
        if (game == null || !game.gameObject.activeInHierarchy) return;
        foreach (Transform light in game.LightController.transform)
        {
            // Skips children not named Light(…) and those parked far off the board at
            // Utils.MAX_VECTOR3 (x 10000).
            if (!light.name.StartsWith("Light(") || light.position.x > 5000) continue;
            bool red = light.GetComponent<SpriteRenderer>().color.r > 0.99f;
            // The beam runs along the light's right axis for its x scale; at (1,2), turned 90
            // degrees with x scale 3, it ends at (1,5).
            Console.WriteLine("beam: {0} -> {1} {2}", (Vector2)light.position, (Vector2)(light.position + light.right * light.localScale.x), red ? "RED" : "WHITE");
        }
        foreach (SlicedObject piece in Object.FindObjectsOfType<SlicedObject>())
            Console.WriteLine("piece: {0} at {1}{2}, marks {3}", piece.name, (Vector2)piece.transform.position,
                piece.GetComponent<Rigidbody2D>().isKinematic ? " held" : "", piece.ListSliceHits.Count);
    }

    /// <summary>
    /// Needs a parent; both names have the clone suffix removed.
    /// </summary>
    static string PathOf(Component c) { return Bare(c.transform.parent.name) + "/" + Bare(c.name); }

    static void ShowWidgets(Transform root, string indent)
    {
        foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>())
        {
            // Disabled widgets are skipped; widgets on inactive objects are already left out by
            // GetComponentsInChildren.
            if (!widget.enabled) continue;
            var label = widget as UILabel;
            if (label != null) Console.WriteLine("{0}label {1}: {2}", indent, PathOf(widget), label.text);
            else Console.WriteLine("{0}sprite {1} ({2}){3}", indent, PathOf(widget), ((UISprite)widget).spriteName, widget.alpha < 1 ? " alpha " + widget.alpha.ToString("0.##", CultureInfo.InvariantCulture) : "");
        }
        foreach (UIButton button in root.GetComponentsInChildren<UIButton>())
            Console.WriteLine("{0}button {1}{2}", indent, PathOf(button), button.isEnabled ? "" : " (disabled)");
    }
}
