// The runner that plays the engine's part: it registers the scenes, runs frames at a fixed step and passes on the player's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
    public const double Step = 1.0 / 30;

    public static void Start()
    {
        EngineLoop.RegisterScene("Start", StartScene.Build);
        EngineLoop.RegisterScene("MyLoadingScene", MainScene.BuildLoading);
        EngineLoop.RegisterScene("Main", MainScene.Build);
        Application.LoadLevel("Start");
    }

    // Plays that long (less if the game quits).
    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step) && !Application.quitRequested; i++) EngineLoop.Frame(Step);
    }

    // Presses and releases the visible control of that name (or path), then plays a second so its press tweens end.
    public static void Click(string name)
    {
        if (!dfInputManager.Click(dfControl.FindVisible(name))) throw new ArgumentException("no visible control named " + name);
        Run(1f);
    }

    public static void Tap(int row, int col)
    {
        MainScene.Tap(row, col);
        Run(0.5f);
    }

    public static void Type(string name, string text)
    {
        var box = dfControl.FindVisible(name) as dfTextbox;
        if (box == null) throw new ArgumentException("no visible textbox named " + name);
        box.Text = text;
    }

    public static void Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key)) throw new ArgumentException("no key named " + name + " (keys: Escape, Home)");
        Input.PressKey(key);
        Run(0.5f);
    }

    public static void Pause() { EngineLoop.Broadcast("OnApplicationPause", true); EngineLoop.Broadcast("OnApplicationFocus", false); }
    public static void Resume() { EngineLoop.Broadcast("OnApplicationFocus", true); EngineLoop.Broadcast("OnApplicationPause", false); }

    // The screen as text: the scene, the visible controls (indented under their parents) with texts and sprites, the text meshes, the board.
    public static string Show()
    {
        var o = new StringWriter();
        o.WriteLine("scene " + Application.loadedLevelName);
        dfControl[] shown = dfControl.AllVisible();
        foreach (dfControl c in shown) if (c.Parent == null) Print(o, c.transform, shown, 0);
        var all = EngineLoop.SceneObjects();
        foreach (tk2dTextMesh t in all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<tk2dTextMesh>()))
            o.WriteLine("text " + t.name + " \"" + t.text + "\"");
        MainScene.Show(o);
        return o.ToString();
    }

    // A shown control and, indented under it, the shown controls inside it.
    static void Print(TextWriter o, Transform t, dfControl[] shown, int depth)
    {
        dfControl c = t.GetComponent<dfControl>();
        if (c != null && !shown.Contains(c)) return;
        if (c != null)
        {
            string text = c is dfTextControl ? ((dfTextControl)c).Text : null;
            string sprite = c is dfButton ? ((dfButton)c).BackgroundSprite : c is dfSprite ? ((dfSprite)c).SpriteName : null;
            o.WriteLine(new string(' ', 2 * depth++) + c.name + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"") + (string.IsNullOrEmpty(sprite) ? "" : " [" + sprite + "]")
                + (c is dfCheckbox ? (((dfCheckbox)c).IsChecked ? " (checked)" : " (unchecked)") : ""));
        }
        foreach (Transform child in t) Print(o, child, shown, depth);
    }
}
