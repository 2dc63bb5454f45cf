// The "Main" scene's prefabs of the board: the cell (Cell with its four neighbour sensors, water, tails, effects, colliders)
// and the items it can carry (Item1-4: Cell.prefabItems).
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
    static GameObject CellPrefab(Color[] colors)
    {
        float s = CellSize, h = s / 2;
        GameObject go = Layer(Obj("Cell", null, true, "Cell"), CellLayer);
        Add<tk2dSprite>(go); Add<MeshRenderer>(go); Audio(go, "cell"); Add<Rigidbody2D>(go);
        Box(go, new Vector2(s, s));
        Add<CellPoss>(go);
        BoxCollider2D range = Box(Obj("touchRange", go, true, "CellRange"), new Vector2(s, s), default(Vector2), true);
        // Left, up, right, down: thin triggers on the edges that meet only the facing sensor of the next cell.
        Vector2[] at = { new Vector2(-h, 0), new Vector2(0, h), new Vector2(h, 0), new Vector2(0, -h) };
        CellNeighborMonitor[] sensors = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject m = Layer(Obj("neighbor" + i, go), SensorLayer);
            m.transform.localPosition = at[i];
            Box(m, i % 2 == 0 ? new Vector2(0.1f * s, h) : new Vector2(h, 0.1f * s), default(Vector2), true);
            return Add<CellNeighborMonitor>(m, n => { n.neighborIndex = i; n.flank = i % 2 == 0; });
        }).ToArray();
        Color[] pairs = colors.Take(4).SelectMany(c => new[] { c, c * 0.9f }).ToArray();
        GameObject ps3 = Obj("ps3Break", go);
        Cell cell = Add<Cell>(go, c =>
        {
            c.fillerCN = Sprite<tk2dSprite>("fillerCN", go); c.fillerLD = Sprite<tk2dSprite>("fillerLD", go); c.fillerLU = Sprite<tk2dSprite>("fillerLU", go);
            c.fillerRD = Sprite<tk2dSprite>("fillerRD", go); c.fillerRU = Sprite<tk2dSprite>("fillerRU", go);
            c.cellWater = Sprite<Water>("water", go);
            c.tail0 = Add<MeshRenderer>(Obj("tail0", go)); c.tail1 = Add<TrailRenderer>(Obj("tail1", go));
            c.touchRangeCollider = range;
            c.clips = Clips("cell", 7);
            c.ps0 = Sprite<ParticleSystem>("ps0", go);
            c.ps1Break = Break<CellParticleBreak>("ps1Break", go, go, pairs);
            c.ps2Break = Break<CellParticleBreak>("ps2Break", go, go, pairs);
            c.ps3Break = Break<CellFXBreak>("Particle3Shape", ps3, go, pairs);
            Audio(c.ps3Break, "break");
            c.particleColors0 = c.particleColors1 = c.particleColors2 = pairs;
            c.neiMonitors = sensors; c.neiCells = new Cell[4];
            c.falldownAnimator = Add<tk2dSpriteAnimator>(Obj("FalldownFX", go));
            c.rotRange = new Vector4(-10, 10, -20, 20); c.fadeRange = new Vector4(1, 1, 0.3f, 0.5f); c.scaleRange = new Vector4(1, 1, 1.2f, 1.3f);
        });
        cell.prefabItems = new[] { Item1(), Item2(), Item3(go), Item4() };
        return EngineLoop.Asset(go);
    }

    // A break effect that leaves its cell for FXRoot while it plays, then comes back.
    static T Break<T>(string name, GameObject parent, GameObject cell, Color[] colors) where T : CellFXBreak
    {
        T b = Sprite<T>(name, parent);
        Add<tk2dSprite>(b); Add<ParticleSystem>(b, p => p.startLifetime = 1f);
        b.originParent = cell.transform; b.sortingLayer = "FX"; b.startColors = colors;
        b.scaleRange = new Vector2(1, 1.5f); b.rotateRange = new Vector2(0, 360); b.startAlphaRange = new Vector2(0.6f, 1);
        return b;
    }

    // An item rides its cell (Item.affect when the cell goes): an Animator and a sound on the item, its art as children.
    static GameObject ItemBase(string name, out GameObject root)
    {
        root = Obj(name);
        Add<Animator>(root); Audio(root, name);
        return Sprite<tk2dSprite>("fish", root).gameObject;
    }

    // Two fish that swim out both ways and carry off the cells they touch.
    static GameObject Item1()
    {
        GameObject root, fish = ItemBase("item1", out root);
        Item1 item = Add<Item1>(root, i => i.fish = fish);
        GameObject[] swimmers = Enumerable.Range(0, 2).Select(k =>
        {
            GameObject f = Layer(Obj("fish" + k, root, false), ItemLayer);
            f.transform.localScale = new Vector3(k == 0 ? 1 : -1, 1, 1);
            Clips(f, Anim("swim", 1f));
            Box(f, new Vector2(CellSize, CellSize), default(Vector2), true);
            Add<Item1_Collision>(f, c => c.host = item);
            return f;
        }).ToArray();
        item.fish0 = swimmers[0]; item.fish1 = swimmers[1];
        return EngineLoop.Asset(root);
    }

    // Ice: snow, a flash, the eight cells around break, the board slows down for a while.
    static GameObject Item2()
    {
        GameObject root, fish = ItemBase("item2", out root);
        Add<Item2>(root, i =>
        {
            i.fish = fish;
            i.lit = Obj("lit", root, false);
            Clips(i.lit, Anim("lit", 0.5f));
            i.ice = Obj("ice", root, false);
            Add<MeshRenderer>(i.ice); Add<ParticleSystem>(i.ice);
            i.ps0 = Sprite<ParticleSystem>("ps0", root).gameObject;
        });
        return EngineLoop.Asset(root);
    }

    // The big fish: it pauses the board; each touch on it (hitDown) throws out a cell of the wished colour; its act0 clip ends it.
    static GameObject Item3(GameObject cellPrefab)
    {
        GameObject root, fish = ItemBase("item3", out root);
        root.GetComponent<Animator>().clips.Add(Anim("act0", 6f, (0.5f, "openFlySound", 0), (6f, "callOver", 0)));
        Add<BoxCollider>(fish, b => { b.size = new Vector3(2, 2, 1); b.enabled = false; });
        Add<tk2dUIItem>(fish, t => { t.sendMessageTarget = root; t.SendMessageOnDownMethodName = "hitDown"; t.SendMessageOnUpMethodName = "hitUp"; });
        Add<Item3>(root, i =>
        {
            i.cellPrefab = cellPrefab;
            i.lifetime = new Vector2(0.5f, 1f); i.power = new Vector2(200, 300); i.powerTorque = new Vector2(-50, 50);
            i.tail = Obj("tail", root, false);
            Add<MeshRenderer>(i.tail); Add<ParticleSystem>(i.tail);
            i.fish0 = Add<MeshRenderer>(Obj("fish0", root)).gameObject; i.fish1 = Add<MeshRenderer>(Obj("fish1", root)).gameObject; i.fish2 = Add<MeshRenderer>(Obj("fish2", root)).gameObject;
            i.clips = Clips("bigfish", 3);
        });
        Add<BigFishTutorials>(root);
        return EngineLoop.Asset(root);
    }

    // Gold: coins that fly to the gold counter when the cell goes.
    static GameObject Item4()
    {
        GameObject gold = Obj("gold");
        Add<MeshRenderer>(gold);
        Clips(gold, Anim("fly", 1f));
        Add<Item4Gold>(gold, g => g.moveCurve = Curve(0, 0, 1, 1));
        GameObject root = Obj("item4");
        Add<Item4>(root, i => i.goldPrefab = EngineLoop.Asset(gold));
        return EngineLoop.Asset(root);
    }
}
