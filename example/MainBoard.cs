// The "Main" scene's world: cameras, Main with LevelMaster, the water with the board (CellMaster) and the fish, the effects,
// the countdown (StartTimer), the tk2d HUD and the objects the round's panels (MainHud.cs) hang on.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
    /// <summary>
    /// The cell prefab and the item swimmers in MainCells.cs size their colliders and edge sensors
    /// from this value, and CellMaster.cellSize gets it too, so changing it resizes all of them
    /// together.
    /// </summary>
    const float CellSize = 1.2f;

    /// <summary>
    /// Reads the arguments as flat time/value pairs: Curve(0, 0, 60, 0, 120, 2) gives the keys
    /// (0,0), (60,0) and (120,2). With an odd count, tv.Length / 2 rounds down and the last number
    /// is dropped; with no arguments the curve has no keys.
    /// </summary>
    static AnimationCurve Curve(params float[] tv)
    {
        return new AnimationCurve(Enumerable.Range(0, tv.Length / 2).Select(i => new Keyframe(tv[2 * i], tv[2 * i + 1])).ToArray());
    }

    /// <summary>
    /// Builds the scene in dependency order: CameraShaking before CellMaster, the cell prefab
    /// before StartTimer's cells, and Main, CellMaster and CameraShaking before Hud, because each
    /// setup lambda stores references to objects that must already exist.
    /// </summary>
    public static void Build()
    {
        for (int i = 0; i < 32; i++)
        {
            // Sensors ignore every layer except their own, so a neighbour sensor only ever touches
            // another sensor.
            Physics2D.IgnoreLayerCollision(SensorLayer, i, i != SensorLayer);
            // Items ignore every layer except CellLayer, including other items and the sensors;
            // the sensor line above leaves sensor–item pairs ignored as well, so both lines agree.
            Physics2D.IgnoreLayerCollision(ItemLayer, i, i != CellLayer);
        }

        // The tk2d camera (main; its parent shakes) that also takes the touches, and the dfGUI camera (Camera.allCameras[1]).
        GameObject shakeRoot = Obj("CameraRoot");
        // Shaking moves the parent, so the camera keeps its local z of -10 and returns to the same
        // place when a shake ends.
        GameObject camGo = Obj("Main Camera", shakeRoot, true, "MainCamera");
        camGo.transform.localPosition = new Vector3(0, 0, -10);
        // Unity's camera and tk2d's CameraSettings both get size 9; keep the two equal when
        // changing either.
        Add<Camera>(camGo, c => c.orthographicSize = 9);
        // tk2d's own size, the camera's: CameraShaking pans within a fraction of it.
        tk2dCamera tkCam = Add<tk2dCamera>(camGo, t => t.CameraSettings.orthographicSize = 9);
        // The tk2d touch camera sits on the main camera; Main gets it as inputToggle.
        tk2dUICamera touchCam = Add<tk2dUICamera>(camGo);
        // The shake root carries two tweens: a 0.3 position shake in x and y, and a 3-degree
        // rotation shake around z.
        Add<iTweenEvent>(shakeRoot, e => { e.tweenName = "ShakePosition"; e.amount = new Vector3(0.3f, 0.3f, 0); });
        Add<iTweenEvent>(shakeRoot, e => { e.tweenName = "ShakeRotation"; e.type = iTweenEvent.TweenType.ShakeRotation; e.amount = new Vector3(0, 0, 3); });
        GameObject ui = Obj("UI Root");
        Add<Camera>(ui);

        // Art planes the code moves or tints, and the pad (top) that fades over the screen.
        GameObject back = Obj("back");
        MeshRenderer fg = Add<MeshRenderer>(Obj("fg"));
        MeshRenderer light = Add<MeshRenderer>(Obj("light", null, false), r => r.sharedMaterial = new Material((Shader)null));
        GameObject top = Obj("top", null, false);
        Add<SpriteRenderer>(top);
        // Clips turns playAutomatically off, so neither fade plays until code starts it.
        Clips(top, Anim("fsFade", 1.2f), Anim("fsAlphaFadeIn", 0.5f));

        // The water and the board on it, which sink as the pile grows (Main.liveRoot), the fish in the water zone.
        GameObject live = Obj("live");
        GameObject water = Obj("water", live);
        Transform center = Obj("floatingCenter", water).transform;
        // FloatingWater is created inside WaterMaster's setup, on the same object. The board is
        // placed under floatingCenter further down, so it rides the floating water.
        Add<WaterMaster>(water, w => w.floatingWater = Add<FloatingWater>(water, f => f.floatingCenter = center));
        GameObject fxRootGo = Obj("FXRoot");
        FXRoot fxRoot = Add<FXRoot>(fxRootGo);
        GameObject chipsGo = Obj("CellChipFX");
        // One chip prefab, plus sixteen sounds named chip0 to chip15 (Clips(name, n) appends the
        // index to the name).
        CellChipFX chips = Add<CellChipFX>(chipsGo, c => { c.prefabCellChips = new[] { ChipPrefab() }; c.chipClips = Clips("chip", 16); });

        GameObject errors = Obj("errors");
        Animator errorAnimator = Add<Animator>(errors);
        BoxCollider2D cover = Box(Obj("cover"), new Vector2(20, 40));
        cover.transform.localPosition = new Vector3(0, 0, -5);
        // The cover is built disabled; CameraShaking gets it as coverCollider.
        cover.enabled = false;
        CameraShaking shake = Add<CameraShaking>(Obj("CameraShaking"), s =>
        {
            // Eight hidden chain renderers (chains0 to chains7) and two count texts, all under the
            // errors object.
            s.errors = Enumerable.Range(0, 8).Select(i => Add<MeshRenderer>(Obj("chains" + i, errors), r => r.enabled = false)).ToArray();
            s.errorNumText = Enumerable.Range(0, 2).Select(i => Add<tk2dTextMesh>(Obj("chains_count" + i, errors))).ToArray();
            s.tkCameras = tkCam; s.mainCameraParent = shakeRoot; s.ErrorsParent = errors; s.errorAnimator = errorAnimator;
            s.invalidObjects = new[] { back, fg.gameObject, Obj("fxLevel") };
            s.coverCollider = cover;
        });

        GameObject cmGo = Obj("CellMaster", center);
        // With 8 columns 1.2 apart, local x runs from 0 to 8.4 (column 7 is at 7 × 1.2 = 8.4).
        // Offset by -4.2, the columns span -4.2 to 4.2 around the water's centre. Tap computes the
        // same positions with TransformPoint.
        cmGo.transform.localPosition = new Vector3(-4.2f, -7f, 0);
        Audio(cmGo, "cells");
        Color[] colors = { new Color(0.85f, 0.18f, 0.33f), new Color(0.8f, 0.58f, 0.09f), new Color(0.17f, 0.71f, 0.87f), new Color(0.39f, 0.7f, 0.1f) };
        // Yields twelve colours: the four base colours, four copies multiplied by 0.8 (Color *
        // float also scales alpha, to 0.8), then four plain colours. CellPrefab takes only the
        // first four for its particles.
        colors = colors.Concat(colors.Select(c => c * 0.8f)).Concat(new[] { Color.green, Color.blue, Color.yellow, Color.white }).ToArray();
        GameObject cellPrefab = CellPrefab(colors);
        CellMaster cm = Add<CellMaster>(cmGo, m =>
        {
            m.cameraShake = shake; m.chipFX = chips; m.fxRoot = fxRoot; m.cellPrefab = cellPrefab; m.cellColors = colors;
            // A 12 × 8 board with four colour types in play.
            m.totalTypeNum = m.currentTypeNum = 4; m.cellSize = CellSize; m.totalRow = 12; m.totalCol = 8;
            // Four ratios, the same count as the cell's four item prefabs, plus four sounds
            // itemcell0 to itemcell3.
            m.itemTypeRatios = new[] { 0.4f, 0.7f, 0.9f, 1f }; m.itemCellSounds = Clips("itemcell", 4);
        });

        GameObject zoneGo = Obj("WaterZone", live);
        zoneGo.transform.localPosition = new Vector3(0, -6, 0);
        // The zone sits at local y -6 with a centre offset of 3 and a height of 6, so it spans y
        // -6 to 0 under live. It is a trigger.
        BoxCollider zone = Add<BoxCollider>(zoneGo, b => { b.size = new Vector3(10, 6, 10); b.center = new Vector3(0, 3, 0); b.isTrigger = true; });
        Audio(zoneGo, "fishcome");
        Transform fishTop = Obj("fishTop", zoneGo).transform;
        fishTop.localPosition = new Vector3(0, 5, 0);
        // The fish prefab is built without a parent and then stored as an asset. A second fish,
        // built under the zone below, is the one Main uses.
        GameObject fishPrefab = EngineLoop.Asset(FishObject(null, zone, fishTop));
        WaterZone waterZone = Add<WaterZone>(zoneGo, z =>
        {
            z.referenceNode = live.transform; z.fishPrefab = new[] { fishPrefab }; z.fishScaler = new[] { 0.6f, 0.8f }; z.topNode = fishTop;
            // Keys (0,0), (60,0) and (120,2): zero until 60, then rising to 2 at 120.
            z.fishNumCurve = Curve(0, 0, 60, 0, 120, 2);
        });
        Fish fish = FishObject(zoneGo, zone, fishTop).GetComponent<Fish>();

        // Main with the difficulty curves and the sound it plays, and the objects that look it up.
        GameObject mainGo = Obj("Main");
        Audio(mainGo, "main");
        Add<LevelMaster>(mainGo, l =>
        {
            // Each difficulty curve starts easy and changes toward 300; for example, the interval
            // goes 2.2, then 1.2 at 120, then 0.7 at 300.
            l.produceInterval = Curve(0, 2.2f, 120, 1.2f, 300, 0.7f);
            l.cellSpeed = Curve(0, 5, 300, 9);
            l.mainColorProb = Curve(0, 0.6f, 300, 0.45f);
            l.mainColorShapeProb0 = Curve(0, 0.5f, 300, 0.3f);
            l.offColorShapeProb0 = Curve(0, 0.6f, 300, 0.4f);
        });
        Main main = Add<Main>(mainGo, m =>
        {
            m.errorAnimator = errorAnimator;
            m.worldPassage = Obj("worldPassage");
            m.worldPassage.transform.localPosition = new Vector3(0, 0, 1);
            Add<BoxCollider>(m.worldPassage, b => b.size = new Vector3(20, 40, 100));
            // The board-wide passage collider (20×40×100, behind the board at z 1) forwards tk2d
            // press, release and click messages by name to the CellMaster object.
            Add<tk2dUIItem>(m.worldPassage, t => { t.sendMessageTarget = cmGo; t.SendMessageOnDownMethodName = "onTouchDown"; t.SendMessageOnUpMethodName = "onTouchUp"; t.SendMessageOnClickMethodName = "onTouchClick"; });
            m.fgRendererPhone = fg; m.lightRendererPhone = light;
            GameObject wish = Obj("wish", null, false);
            m.conditionCell = Add<tk2dSprite>(Obj("wish_cell", wish));
            m.conditionNum = Add<tk2dTextMesh>(Obj("wish_count", wish));
            m.conditionBack = Add<tk2dSlicedSprite>(Obj("wish_back", null, false));
            m.waterMat0 = new Material((Shader)null); m.waterMat1 = new Material((Shader)null);
            m.liveRoot = live.transform;
            m.inputToggle = touchCam;
            m.top = top;
            m.scoreNum = Add<tk2dTextMesh>(Obj("score"), t => t.text = "0");
            m.comboObj = Obj("combo");
            Clips(m.comboObj, Anim("combo", 0.5f));
            m.comboNumObj = Add<tk2dTextMesh>(Obj("combo_count", m.comboObj));
            m.fish = fish;
            m.asMusic = Audio(Obj("music", mainGo), "fight", true);
            m.appraisalPrefab = AppraisalPrefab();
            // The combo text scale grows from 1 at combo 0 to 1.6 at combo 10.
            m.comboTextScaler = Curve(0, 1, 10, 1.6f);
            m.waterZone = waterZone;
            m.clips = Clips("main", 10);
            m.goldLocationTrans = Obj("goldLocation").transform;
            // Set in world space, not local, so it lands at (-4, 8, 0) whatever its parent is.
            m.goldLocationTrans.position = new Vector3(-4, 8, 0);
            m.clip = Audio(Obj("click", mainGo), "click");
        });
        Add<MyMaster>(Obj("MyMaster"));
        // Hud wires the dfGUI panels to the Main, CellMaster and CameraShaking built above.
        Hud(ui, main, cm, shake, back, fg.transform, light.transform);

        // The countdown: four demo blocks broken one by one (timeAnim 1-4), the fight music, then Main.startGame (timeEnd).
        GameObject timerGo = Obj("StartTimer");
        Audio(timerGo, "fightstart");
        // Event times fall at 0.5, 1.5, 2.5 and 3.5 for the four blocks, 3.6 for the music, and 4
        // for the end, which is the clip's full length.
        Clips(timerGo, Anim("countdown", 4f, (0.5f, "timeAnim", 1), (1.5f, "timeAnim", 2), (2.5f, "timeAnim", 3), (3.5f, "timeAnim", 4), (3.6f, "playFightMusic", 0), (4f, "timeEnd", 0)));
        Add<StartTimer>(timerGo, t =>
        {
            // Four fresh cells from the board's prefab, one per countdown step.
            t.cells = Enumerable.Range(0, 4).Select(i => ((GameObject)Object.Instantiate(cellPrefab)).GetComponent<Cell>()).ToArray();
            foreach (Cell c in t.cells) { c.name = "Cell"; c.transform.parent = timerGo.transform; } // scene cells, not clones (CellPoss counts clones)
            // One effect level per countdown cell, rising from 1 to 4.
            t.fxLevel = new[] { 1, 2, 3, 4 };
            t.start_cooldown = Add<dfTweenGroup>(ui);
            t.tutorial = Pages(ui, t);
        });
    }

    // The fish: an Animator whose born/reborn clips show it and whose die clip sinks it, swimming in the zone.
    static GameObject FishObject(GameObject parent, BoxCollider zone, Transform topNode)
    {
        GameObject go = Obj("fish", parent);
        go.transform.localPosition = new Vector3(0, 1.5f, 0);
        Add<SpriteRenderer>(go); Audio(go, "talk");
        Add<BoxCollider>(go, b => b.size = new Vector3(1, 1, 1));
        // Born and reborn call enableRenderer 0.1 into their 0.5 length; die calls die halfway
        // through its one second.
        Add<Animator>(go, a => a.clips.AddRange(new[] { Anim("born", 0.5f, (0.1f, "enableRenderer", 0)), Anim("reborn", 0.5f, (0.1f, "enableRenderer", 0)), Anim("die", 1f, (0.5f, "die", 0)) }));
        Add<Fish>(go, f =>
        {
            f.dieTrigger = "die"; f.zone = zone; f.topNode = topNode;
            f.decisionIntervalRange = new Vector2(1, 3); f.moveSpeedLimit = 1.5f;
            // The death curve falls from 0 to -3 over one unit of time; the speed curve rises from
            // 0.2 to 1.
            f.moveSpeedCurve = Curve(0, 0.2f, 1, 1); f.dieAnimCurve = Curve(0, 0, 1, -3);
        });
        return go;
    }

    // COOL/GOOD/GREAT/PERFECT: a text that plays its clip and is gone after a second.
    static GameObject AppraisalPrefab()
    {
        GameObject go = Obj("appraisal");
        Add<tk2dTextMesh>(Obj("appraisal_text", go));
        Add<ComboAnimationHelp>(go);
        Clips(go, Anim("appraisal", 1f));
        Add<Thanatos>(go);
        return EngineLoop.Asset(go);
    }

    // Debris: pieces pushed by a force, hidden back into CellChipFX's pool after their lifetime.
    static GameObject ChipPrefab()
    {
        GameObject go = Obj("chip");
        Audio(go, "chip");
        // Four pieces, each with its own Rigidbody2D, so each piece is pushed separately.
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Obj("piece" + i, go);
            Add<Rigidbody2D>(piece); Add<tk2dSprite>(piece); Add<MeshRenderer>(piece);
        }
        // Torque is taken from -50 to 50 and power from 100 to 200, along the direction (-1, 2,
        // 1); the pieces last 1.5.
        Add<CellChip>(go, c => { c.torque = new Vector2(-50, 50); c.power = new Vector2(100, 200); c.powerDir = new Vector3(-1, 2, 1); c.lifetime = 1.5f; });
        return EngineLoop.Asset(go);
    }
}
