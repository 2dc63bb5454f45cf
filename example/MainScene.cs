// The "MyLoadingScene" and "Main" scenes, built in code from the game's classes: the loading screen, the board, the HUD and the round's panels.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
    // Layers as the project set them: cells (and their touch range), the cells' neighbour sensors (which meet only each other), items.
    const int CellLayer = 8, SensorLayer = 9, ItemLayer = 10;
    const string Letters = "RYBG";

    // The loading screen: MyLoading waits 3 s, ButtonMethd wakes objectAlpha ("loadPrefab") with its blocks and a tip from the config.
    public static void BuildLoading()
    {
        Add<Camera>(Obj("Main Camera", null, true, "MainCamera"));
        if (Resources.LoadAll<Block>("resource").Length == 0)
            foreach (string n in new[] { "b", "r", "y", "g" })
            {
                GameObject b = Obj(n);
                Add<SpriteRenderer>(b); Add<Block>(b);
                Resources.Register("resource/" + n, EngineLoop.Asset(b));
            }
        GameObject load = Obj("loadPrefab");
        Add<objectAlpha>(load, a =>
        {
            a.anim = AnimationCurve.Linear(0, 0, 1, 1);
            a.guiStyle = new GUIStyle();
            a.spriteArray = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>(Obj("tip" + i, load), r => r.enabled = false)).ToArray();
        });
        Add<ButtonMethd>(Obj("ButtonMethd"));
        Add<MyLoading>(Obj("MyLoading"));
    }

    // `tap ROW COL`: a mouse press and release (seen by tk2dUIManager next frame) where that board cell is, or would be.
    public static void Tap(int row, int col)
    {
        CellMaster cm = CellMaster.Instance;
        if (cm == null || row < 0 || col < 0 || row >= cm.totalRow || col >= cm.totalCol) throw new ArgumentException("no board cell " + row + " " + col);
        Cell c = cm.CellMatrix[row, col];
        Vector3 world = c != null ? c.transform.position : cm.transform.TransformPoint(new Vector3(col * cm.cellSize, row * cm.cellSize, 0));
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SetMouse(screen, true);
        Input.SetMouse(screen, false);
    }

    // `show`: the loading tip, or the board (top row first; a letter per colour, lower case while falling, a digit for a skill or item
    // block, '.' for empty) and, once the round runs, the HUD values.
    public static void Show(TextWriter o)
    {
        objectAlpha tip = UnityEngine.Object.FindObjectOfType<objectAlpha>();
        if (tip != null && tip.enabled) o.WriteLine("tip " + typeof(objectAlpha).GetField("str", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tip));
        CellMaster cm = CellMaster.Instance;
        Main m = Main.Instance;
        if (cm == null || m == null) return;
        for (int r = cm.totalRow - 1; r >= 0; r--)
        {
            var line = new char[cm.totalCol];
            for (int col = 0; col < cm.totalCol; col++)
            {
                Cell c = cm.CellMatrix[r, col];
                char ch = c == null ? '.' : c.ID >= 10 ? (char)('0' + c.ID - 10) : c.ID >= 0 && c.ID < 4 ? Letters[c.ID] : '?';
                line[col] = c != null && !c.Stable ? char.ToLower(ch) : ch;
            }
            o.WriteLine("row " + r.ToString("00") + " " + new string(line));
        }
        if (m.conditionNum.gameObject.activeInHierarchy) o.WriteLine("wish " + (m.curType >= 0 && m.curType < 4 ? Letters[m.curType] : '?') + " " + m.curNum + " score " + m.scoreNum.text + " combo " + m.comboNumObj.text
            + " health " + m.healthRatio.ToString("0.00") + " water " + m.liveRoot.localPosition.y.ToString("0.00") + " gold " + m.GoldAdd.readDataShow());
        // The items at work (left their cell), the coins in flight, and what they do to the board.
        var objs = EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && g.transform.parent == null).ToArray();
        string items = string.Join(" ", objs.SelectMany(g => g.GetComponents<Item>()).Select(i => i.GetType().Name));
        int coins = objs.Count(g => g.GetComponent<Item4Gold>() != null);
        string gold = string.Concat(cm.CellMatrix.Cast<Cell>().Where(c => c != null && c.curItem is Item4).Select(c => " gold-block " + c.RowIndex + "," + c.ColIndex));
        if (items != "" || coins > 0 || gold != "" || m.pausing) o.WriteLine("items " + items + gold + (coins > 0 ? " coins " + coins : "") + (m.pausing ? " paused" : "")
            + (cm.forceProduceWishCell ? " wished-colour-only" : "") + (cm.cellFallSpeedRatio != 1 ? " fall x" + cm.cellFallSpeedRatio : ""));
    }

    // A tween of a group that shows or hides a panel (the panels' slides, with blank art).
    public class Visibility : dfTweenPlayableBase
    {
        public dfControl Target;
        public bool Visible;
        public override bool IsPlaying { get { return false; } }
        public override void Play() { Target.IsVisible = Visible; }
        public override void Stop() { }
    }

    static dfTweenGroup Group(object on, params (dfControl panel, bool visible)[] sets)
    {
        return Add<dfTweenGroup>(on, g => g.Tweens.AddRange(sets.Select(s => Add<Visibility>(on, v => { v.Target = s.panel; v.Visible = s.visible; }))));
    }

    static AnimationClip Anim(string name, float length, params (float time, string fn, int arg)[] events)
    {
        var c = new AnimationClip { name = name, length = length };
        foreach (var e in events) c.AddEvent(new AnimationEvent { time = e.time, functionName = e.fn, intParameter = e.arg });
        return c;
    }

    static Animation Clips(object on, params AnimationClip[] clips)
    {
        return Add<Animation>(on, a => { foreach (AnimationClip c in clips) a.AddClip(c, c.name); a.playAutomatically = false; });
    }

    static AudioClip[] Clips(string name, int n) { return Enumerable.Range(0, n).Select(i => Clip(name + i)).ToArray(); }

    static T Sprite<T>(string name, object parent) where T : Component
    {
        GameObject go = Obj(name, parent);
        Add<MeshRenderer>(go);
        return Add<T>(go);
    }

    static BoxCollider2D Box(object on, Vector2 size, Vector2 offset = default(Vector2), bool trigger = false)
    {
        return Add<BoxCollider2D>(on, b => { b.size = size; b.offset = offset; b.isTrigger = trigger; });
    }

    static GameObject Layer(GameObject go, int layer) { go.layer = layer; return go; }
}
