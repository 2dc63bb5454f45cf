/*
 * A grid block that falls toward the height set by its row, links to adjacent blocks into a
 * connected group of capped size, and draws border and corner sprites from which of those links
 * are mutual. Neighbours arrive first in storeNeiCells through storeNeighbor, and once
 * mergeDelayClock reaches mergeDelayTime, mergeDelayUpdate copies them into neiCells and sets
 * CellMaster.MergeDirty. tryLinkNeighbors then walks storeNeiCells breadth-first, writing
 * reciprocal neiCells links and marking visited cells with z = 1, and merge clears z and picks the
 * sprite frames. init resets a reused cell, and uninit detaches it from its neighbours and fires
 * any held item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 單一格子
public sealed class Cell : MonoBehaviour {
    // 屬性
    private int rowIndex;
    private int colIndex;
    private int id = -1;
    /// <summary>
    /// Last border frame chosen by merge: 15 means no mutual links, and each mutual link lowers it
    /// by 1, 2, 4 or 8.
    /// </summary>
    private int borderState;
    public float moveSpeed = 10.0f; // 基本速度因子
    public float moveAcce = 0.1f; // 降落的加速度係數
    public bool freezeLocation;
    public bool freezeColor;
    public bool freezeMerge;
    private float curMoveSpeed;
    private bool stable = true;

    // 用來合併連體的資料
    private short z;

    /// <summary>
    /// Breadth-first queue shared by tryLinkNeighbors and computeDepth; it is empty again when each
    /// tryLinkNeighbors call returns.
    /// </summary>
    private LinkedList<Cell> depthLinker = new LinkedList<Cell>();
    /// <summary>
    /// Pending neighbours, not yet shown. uninit pairs slot 0 with 2 and slot 1 with 3, so each
    /// pair is treated as opposite sides; they reach neiCells only through mergeDelayUpdate or
    /// computeDepth.
    /// </summary>
    public Cell[] storeNeiCells = new Cell[4];

    // 鄰居連結(上,左,右,下)
    // 這個數值是表示有幾組連體。 道具格子的話連體為 1。
    public int curDepth = 1;
    /// <summary>
    /// Read from the cell that starts tryLinkNeighbors, and caps how many cells its walk may mark.
    /// </summary>
    public int maxDepth; // 道具格子的話連體為 1。
    /// <summary>
    /// Target local position, derived from RowIndex and ColIndex times cellSize; fall moves the
    /// transform down to location.y.
    /// </summary>
    private Vector3 location;
    private tk2dSprite sprite;

//角落的圖
    public tk2dSprite fillerCN;
    public tk2dSprite fillerLD;
    public tk2dSprite fillerLU;
    public tk2dSprite fillerRD;
    public tk2dSprite fillerRU;

    // 水面
    public Water cellWater;
    public bool isWaterLine;

    // 方塊顏色相關
    private Color mainColor;

    // 跳動格子
    public float mergeDelayTime = 1.0f;
    /// <summary>
    /// Negative means idle; otherwise it counts seconds up to mergeDelayTime, and then the pending
    /// neighbours are committed.
    /// </summary>
    private float mergeDelayClock;

    // 以下屬性不會存檔
    public GameObject[] prefabItems;
    /// <summary>
    /// 0 means a plain cell; setItemType sets it once, and change uses it to override the colour
    /// id.
    /// </summary>
    public int itemType; // 為了避免某些情況把剛剛 set 掉的 item 又給 destroy 掉 
    public Item curItem;
    /// <summary>
    /// While true, Update skips both the merge delay and falling.
    /// </summary>
    private bool isTemp; // 用來判斷是否已釋出。
    private bool deathLock;
    public CellNeighborMonitor[] neiMonitors; // 上,左,右,下

    /// <summary>
    /// Committed links that merge and fall read; they use the same slot numbering as storeNeiCells.
    /// </summary>
    public Cell[] neiCells;

    // 尾巴(一條 mesh 加上一條 Trail)
    public MeshRenderer tail0;
    public TrailRenderer tail1;
    /// <summary>
    /// 0 lets fall start a trail, 1 means a trail is showing, and -1 comes after the hide tween
    /// ends; fall starts a new trail only from 0, and only init sets 0 again.
    /// </summary>
    private int tailState; // -1 --> 0 --> 1 --> 0

    // 接觸地面的碰撞檢查(刻意把感應範圍改大。)
    public Collider2D touchRangeCollider;

    // 音檔
    public AudioClip[] clips;

    // FX
    public ParticleSystem ps0;
    public CellParticleBreak ps1Break;
    public CellParticleBreak ps2Break;
    public CellFXBreak ps3Break;
    public UnityEngine.Color[] particleColors0;
    public UnityEngine.Color[] particleColors1;
    public UnityEngine.Color[] particleColors2;
    public int refCount;
    //落下效果
    public tk2dSpriteAnimator falldownAnimator;
    /// <summary>
    /// Counts falling frames up to 4; 5 means the landing effect was already decided for this fall.
    /// </summary>
    private int falldownState;

    public int ID {
        get { return id; }
        set { id = value; }
    }

    public int RowIndex {
        get { return rowIndex; }
        set {
            rowIndex = value;
            // For example, RowIndex 3 with cellSize 0.5 gives location.y 1.5; the transform itself
            // only moves later, in fall.
            location.y = value * CellMaster.Instance.cellSize;
        }
    }

    public int ColIndex {
        get { return colIndex; }
        set {
            colIndex = value;
            location.x = value * CellMaster.Instance.cellSize;
        }
    }

    public float CurMoveSpeed {
        get { return curMoveSpeed; }
        set { curMoveSpeed = value; }
    }

    public bool Stable {
        get { return stable; }
        set { stable = value; }
    }

    public short Z {
        get { return z; }
        set { z = value; }
    }

    public int BorderState {
        get { return borderState; }
    }

    public Color MainColor {
        get { return mainColor; }
    }

    public bool IsTemp {
        get { return isTemp; }
        set { isTemp = value; }
    }

    public bool DeathLock {
        get { return deathLock; }
        set { deathLock = value; }
    }

    void Awake() {
        sprite = GetComponent<tk2dSprite>();
    }

    // Use this for initialization
    void Start() {
        ps0.renderer.sortingLayerName = "Live";
    }

    /// <summary>
    /// Puts a reused cell back to its resting, unlinked, full-opacity state and restarts its glow
    /// particles and spawn sound.
    /// </summary>
    public void init() {
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        curDepth = 1;
        z = 0;

        isWaterLine = false;
        freezeLocation = false;
        freezeColor = false;
        freezeMerge = false;
        stable = true;
        deathLock = false;

        curMoveSpeed = moveSpeed;

        // During tutorials the base speed is scaled by CellMaster.celldownSpeedPro before the
        // first fall.
        if (CellMaster.Instance.IsTutorialsING)
            curMoveSpeed *= CellMaster.celldownSpeedPro;

        isTemp = false;

        if (cellWater == null)
            cellWater = GetComponentInChildren<Water>();

        tailState = 0;
        tail1.time = -1;
        tail0.enabled = false;
        tail1.enabled = false;

        falldownState = 0;

        foreach (var m in neiMonitors) {
            m.collider2D.enabled = true;
        }

        collider2D.enabled = true;
        touchRangeCollider.enabled = true;

        // With mergeDelayTime 1.0 the clock starts at 0.91. That is not below storeNeighbor's 0.9
        // threshold, so neighbours stored right after init do not restart it, and the first commit
        // happens after about 0.09 s.
        mergeDelayClock = mergeDelayTime - 0.09f;
        // Alpha goes back to 1 because fadeAnimUpdate in rockAnim may have left the fillers and
        // water faded.
        Color filler_color = fillerCN.color;
        filler_color.a = 1;
        fillerCN.color = filler_color;
        fillerLD.color = filler_color;
        fillerLU.color = filler_color;
        fillerRD.color = filler_color;
        fillerRU.color = filler_color;

        if (cellWater != null)
            cellWater.setColor(ref filler_color);

        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        itemType = 0;
        curItem = null;
        
        foreach (var m in neiMonitors) {
            m.collider2D.enabled = true;
        }

        ps0.Play(); //明灭的光点
        if (Main.Instance.soundEnable) {
            audio.clip = clips[4];
            audio.PlayDelayed(0.5f);
        }

        // Turns the tail object back on, which pause or setSpecialBecauseItem3 may have switched
        // off.
        resume();
    }

    public void uninit() {
        if (Main.Instance.soundEnable) {
            // Random.Range with int bounds excludes the upper bound, so one of clips 0, 1 or 2
            // plays.
            ps3Break.audio.clip = clips[UnityEngine.Random.Range(0, 3)];
            ps3Break.audio.PlayDelayed(0.2f);
        }

        ps0.Stop();
        ps0.Clear();

        // 拆除鄰居的關聯
        if (storeNeiCells[0] != null) {
            storeNeiCells[0].storeNeighbor(2, null);
            storeNeiCells[0] = null;
        }

        if (storeNeiCells[2] != null) {
            storeNeiCells[2].storeNeighbor(0, null);
            storeNeiCells[2] = null;
        }

        if (storeNeiCells[1] != null) {
            storeNeiCells[1].storeNeighbor(3, null);
            storeNeiCells[1] = null;
        }

        if (storeNeiCells[3] != null) {
            storeNeiCells[3].storeNeighbor(1, null);
            storeNeiCells[3] = null;
        }

        // Own committed links are cleared directly, so this step alone does not set MergeDirty.
        Array.Clear(neiCells, 0, neiCells.Length);

        if (curItem != null) {
            curItem.affect();
        }
    }

    public void fxShow() {
        if (ps2Break.gameObject.activeSelf) {
            ps2Break.show();
        }
		
        if (ps3Break.transform.parent.gameObject.activeSelf) {
            ps3Break.show();
        }
    }

    /// <summary>
    /// The merge delay advances before falling, so a commit that completes this frame reaches
    /// neiCells before fall reads neiCells[1] and neiCells[3].
    /// </summary>
    void Update() {
        if (Main.Instance.pausing)
            return;
        if (isTemp)
            return;
        mergeDelayUpdate();
        fall();
    }

    /// <summary>
    /// Moves the cell down toward location.y each frame, speeding it up, then snaps it to the
    /// target on landing and plays the splash, trail and landing effects.
    /// </summary>
    private void fall() {
        if (freezeLocation)
            return;

        Vector3 v = transform.localPosition;

        // The 0.1 margin treats a cell within 0.1 above its target as resting.
        if (v.y > location.y + 0.1f) {
            // When a resting cell starts to fall, it copies the speed of the cell at rowIndex + 1,
            // whose target is one cellSize higher, so a stacked column moves at one speed.
            if (stable) {
                CellMaster cm = CellMaster.Instance;
                if (rowIndex + 1 < cm.totalRow) {
                    Cell cell = cm.CellMatrix[rowIndex + 1, colIndex];
                    if (cell != null)
                        curMoveSpeed = cell.curMoveSpeed;
                }

                if (tailState == 0) {
                    LeanTween.cancel(gameObject);
                    tailState = 1;
                    tail1.time = 0.2f;
                }
            }

            // With curMoveSpeed 10, a 0.02 s frame and a ratio of 1, the cell drops 0.2 units.
            v.y -= curMoveSpeed * Time.deltaTime * CellMaster.Instance.cellFallSpeedRatio;

            if (v.y <= location.y + 0.1f) {
                ps0.Stop();
                ps0.Clear();
                // The splash is centred on the middle water vertex; with 9 surface vertices, 9 >>
                // 1 is 4.
                cellWater.Splash(curMoveSpeed, cellWater.SurfaceVertices >> 1);
                // State 4 here means the cell fell for at least four frames with no neiCells[3] at
                // the fourth, and it advances to 5 so the effect plays once per fall.
                if (falldownState == 4) {
                    falldownState = 5;
                    if (neiCells[3] == null) {
                        falldownAnimator.Play();
                    }

                    if (ps1Break.gameObject.activeSelf) {
                        ps1Break.show();
                    }
                }

                if (tailState > 0) {
                    LeanTween.cancel(gameObject);
                    // With a trail time of 0.2, the trail hides 0.18 s after landing, once the
                    // tween calls delayHideTailComplete.
                    LTDescr d = LeanTween.value(gameObject, delayHideTail, 0, 1, tail1.time * 0.9f);
                    d.onComplete = delayHideTailComplete;
                }

                v.y = location.y;
                curMoveSpeed = moveSpeed;
                stable = true;

                // The enlarged touch collider stays off after landing until init turns it on
                // again.
                touchRangeCollider.enabled = false;

                if (Main.Instance.soundEnable)
                    audio.PlayOneShot(clips[6]);
            } else {
                if (falldownState < 4) {
                    falldownState++;
                    // If neiCells[3] is present at the fourth falling frame, the state skips
                    // straight to 5 and no landing effect plays.
                    if (falldownState == 4 && neiCells[3] != null) {
                        falldownState = 5;
                    }
                }

                // Trails show only while the cell has no neiCells[1] link.
                if (tailState > 0 && touchRangeCollider.enabled) {
                    bool b = (neiCells[1] == null);
                    tail0.enabled = b;
                    tail1.enabled = b;
                }

                // moveAcce is per second, so 0.1 adds only 0.1 speed units per second of falling.
                curMoveSpeed += moveAcce * Time.deltaTime;
                stable = false;
            }

            transform.localPosition = v;

            return;
        }

        // When resting, any trail still showing from an unfinished fall is hidden.
        if (tail0.enabled && tailState > 0) {
            tail0.enabled = false;
            tail1.enabled = false;
        }
    }

    private void delayHideTail(float t) {
    }

    private void delayHideTailComplete() {
        tailState = -1;
        tail1.time = -1;
        tail0.enabled = false;
        tail1.enabled = false;
    }

    public void pause() {
        tail0.gameObject.SetActive(false);
    }

    public void resume() {
        tail0.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the previous id. Item cells ignore newID: itemType 2 stores id 12 and takes colour
    /// index 9. Nothing changes when freezeColor is set or the id is equal.
    /// </summary>
    public int change(int newID, bool useAnim) {
        int lastID = id;

        // 道具格子不用理會 newID
        if (itemType > 0) {
            newID = 10 + itemType;
        }

        if (!freezeColor && newID != lastID) {
            id = newID; // 記得 lastID 不見了

            // 拿取新顏色
            int realID = newID;
            if (itemType > 0) {
                realID = 7 + itemType;
            }

            Color filler_color = CellMaster.Instance.cellColors[realID];

            fillerCN.color = filler_color;
            fillerLD.color = filler_color;
            fillerLU.color = filler_color;
            fillerRD.color = filler_color;
            fillerRU.color = filler_color;

            // 設定方塊
            if (cellWater != null) {
                cellWater.setColor(ref filler_color);
            }

            // 設定落下粒子
            if (itemType > 0) {
                ps0.startColor = filler_color;
                ps1Break.particleSystem.startColor = filler_color;
                ps2Break.particleSystem.startColor = filler_color;
            }
            else {
                // Each colour id owns a pair of particle colours: id 3 blends entries 6 and 7 at a
                // random point.
                int realID2 = newID * 2;

                ps0.startColor = UnityEngine.Color.Lerp(particleColors0[realID2], particleColors0[realID2 + 1], UnityEngine.Random.Range(0, 1f));
                ps1Break.particleSystem.startColor = UnityEngine.Color.Lerp(particleColors1[realID2], particleColors1[realID2 + 1], UnityEngine.Random.Range(0, 1f));
                ps2Break.particleSystem.startColor = UnityEngine.Color.Lerp(particleColors2[realID2], particleColors2[realID2 + 1], UnityEngine.Random.Range(0, 1f));
            }

            mainColor = filler_color;
        }

        return lastID;
    }

    /// <summary>
    /// A non-null neighbour restarts the merge delay at float.Epsilon, a positive value that
    /// mergeDelayUpdate keeps counting, unless the clock is already past mergeDelayTime - 0.1. An
    /// idle clock of -1 always restarts. A null neighbour clears the committed link at once.
    /// </summary>
    public void storeNeighbor(int neiIndex, Cell cell) {
        storeNeiCells[neiIndex] = cell;
        if (cell != null) {
            if (mergeDelayClock < mergeDelayTime - 0.1f) {
                mergeDelayClock = float.Epsilon;
            }
        }
        else {
            setNeighbor(neiIndex, null);
        }
    }

    /// <summary>
    /// Clears committed links without setting MergeDirty.
    /// </summary>
    public void flushNeighbors() {
        Array.Clear(neiCells, 0, neiCells.Length);
    }

    /// <summary>
    /// Skips cells that an earlier walk already marked, so calling it on every cell builds each
    /// group once. The z marks stay until merge resets them, so merge must run after every cell has
    /// been linked.
    /// </summary>
    public void tryLinkNeighbors() {
        if (z != 0)
            return;

        // This local shadows the curDepth field, which this walk never updates.
        int curDepth = 1; // 如果目前 cell item 是 cell，因為這顆 cell 會被加進去，所做連體數量要先從 1 開始

        z = 1; // marked
        depthLinker.AddLast(this);

        while (depthLinker.Count > 0) {
            Cell cell = depthLinker.First.Value;
            depthLinker.RemoveFirst();
            computeDepth(cell, ref curDepth);
        }
    }

    /// <summary>
    /// For each of the four slots in turn, while depth is below maxDepth, writes the link both ways
    /// and queues the neighbour if it is unmarked. With maxDepth 3, the start counts 1 and its
    /// first two unmarked neighbours raise it to 3; later slots are then skipped, links included.
    /// </summary>
    private void computeDepth(Cell cell, ref int depth) {
        Cell neiCell0 = cell.storeNeiCells[0];
        Cell neiCell1 = cell.storeNeiCells[1];
        Cell neiCell2 = cell.storeNeiCells[2];
        Cell neiCell3 = cell.storeNeiCells[3];

        if (depth < maxDepth) {
            if (neiCell0 != null) {
                neiCell0.neiCells[2] = cell;
                cell.neiCells[0] = neiCell0;
                if (neiCell0.z == 0) {
                    neiCell0.z = 1;
                    depth++;
                    depthLinker.AddLast(neiCell0);
                }
            }
        }

        if (depth < maxDepth) {
            if (neiCell1 != null) {
                neiCell1.neiCells[3] = cell;
                cell.neiCells[1] = neiCell1;
                if (neiCell1.z == 0) {
                    neiCell1.z = 1;
                    depth++;
                    depthLinker.AddLast(neiCell1);
                }
            }
        }

        if (depth < maxDepth) {
            if (neiCell2 != null) {
                neiCell2.neiCells[0] = cell;
                cell.neiCells[2] = neiCell2;
                if (neiCell2.z == 0) {
                    neiCell2.z = 1;
                    depth++;
                    depthLinker.AddLast(neiCell2);
                }
            }
        }

        if (depth < maxDepth) {
            if (neiCell3 != null) {
                neiCell3.neiCells[1] = cell;
                cell.neiCells[3] = neiCell3;
                if (neiCell3.z == 0) {
                    neiCell3.z = 1;
                    depth++;
                    depthLinker.AddLast(neiCell3);
                }
            }
        }
    }

    /// <summary>
    /// Resets z for the next linking pass, then picks the border frame from mutual links: 15 minus
    /// 1, 2, 4 and 8 for slots 0 to 3. Mutual links in slots 0 and 3 give 15 - 1 - 8 = 6.
    /// </summary>
    public void merge() {
        z = 0;

        if (freezeMerge)
            return;

        int frame = 15;
        if (neiCells[0] != null) {
            if (neiCells[0].neiCells[2] == this)
                frame--;
        }
        if (neiCells[1] != null) {
            if (neiCells[1].neiCells[3] == this)
                frame -= 2;
        }
        if (neiCells[2] != null) {
            if (neiCells[2].neiCells[0] == this)
                frame -= 4;
        }
        if (neiCells[3] != null) {
            if (neiCells[3].neiCells[1] == this)
                frame -= 8;
        }

        sprite.SetSprite(frame);
        borderState = frame;

        // Corner frames need only a committed link, not a mutual one; for each corner, both sides
        // linked, one side linked, or neither give three different frames.
        int LDframe = 13; // 左下
        int RDframe = 9; // 右下
        int LUframe = 1; // 左上
        int RUframe = 5; // 右上

        if (neiCells[3] != null && neiCells[0] != null) {
            LDframe = 16;
        }
        else if (neiCells[3] != null) {
            LDframe = 14;
        }
        else if (neiCells[0] != null) {
            LDframe = 15;
        }
        fillerLD.SetSprite(LDframe);

        if (neiCells[2] != null && neiCells[3] != null) {
            RDframe = 12;
        }
        else if (neiCells[2] != null) {
            RDframe = 10;
        }
        else if (neiCells[3] != null) {
            RDframe = 11;
        }
        fillerRD.SetSprite(RDframe);

        // A water-line cell hides its top corner and centre fillers and shows the water surface
        // instead.
        if (!isWaterLine) {
            if (neiCells[0] != null && neiCells[1] != null) {
                LUframe = 4;
            }
            else if (neiCells[0] != null) {
                LUframe = 2;
            }
            else if (neiCells[1] != null) {
                LUframe = 3;
            }
            fillerLU.SetSprite(LUframe);

            if (neiCells[1] != null && neiCells[2] != null) {
                RUframe = 8;
            }
            else if (neiCells[1] != null) {
                RUframe = 6;
            }
            else if (neiCells[2] != null) {
                RUframe = 7;
            }
            fillerRU.SetSprite(RUframe);

            fillerCN.renderer.enabled = true;
            fillerLU.renderer.enabled = true;
            fillerRU.renderer.enabled = true;
            cellWater.renderer.enabled = false;
        } else {
            fillerCN.renderer.enabled = false;
            fillerLU.renderer.enabled = false;
            fillerRU.renderer.enabled = false;
            cellWater.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Sets MergeDirty only when the link actually changes.
    /// </summary>
    private void setNeighbor(int neiIndex, Cell cell) {
        if (neiCells[neiIndex] == cell)
            return;
        neiCells[neiIndex] = cell;
        CellMaster.Instance.MergeDirty = true;
    }

    /// <summary>
    /// Once the clock reaches mergeDelayTime, it goes idle at -1 and commits all four pending
    /// neighbours, nulls included.
    /// </summary>
    private void mergeDelayUpdate() {
        if (mergeDelayClock < 0)
            return;

        mergeDelayClock += Time.deltaTime;
        if (mergeDelayClock < mergeDelayTime)
            return;

        mergeDelayClock = -1;
        for (int i = 0; i < 4; i++) {
            setNeighbor(i, storeNeiCells[i]);
        }
    }

    // 搖晃動畫
    public Vector4 rotRange;
    public AnimationCurve rotCurve;
    public float rotDuration = 0.1f;
    public int rotLoopCount = 3;
    public Vector4 fadeRange;
    public AnimationCurve fadeCurve;
    public float fadeDuration = 0.3f;
    public int fadeLoopCount = 1;
    public Vector4 scaleRange;
    public AnimationCurve scaleCurve;
    public float scaleDuration = 0.3f;
    public int scaleLoopCount = 1;

    /// <summary>
    /// Starts a random rotation, fade and scale wobble with LeanTween and returns the longest
    /// duration times loop count. With the defaults, 0.1 × 3, 0.3 × 1 and 0.3 × 1 give 0.3.
    /// </summary>
    public float rockAnim() {
        float maxTime = 0;

        float rotStart = UnityEngine.Random.Range(rotRange.x, rotRange.y);
        float rotEnd = UnityEngine.Random.Range(rotRange.z, rotRange.w);

        // 起始時角度隨機(LTDescr 底下似乎沒有 Rotate 的選項，所以只好先直接設好角度)
        transform.Rotate(Vector3.forward, rotStart);

        // 接下來隨著時間旋轉
        LTDescr d = LeanTween.rotateZ(gameObject, rotEnd, rotDuration);
        d.animationCurve = rotCurve;
        d.setLoopPingPong(); // 搭配 animationCurve 會有比較好的效果。
        d.setLoopCount(rotLoopCount);
        maxTime = Mathf.Max(maxTime, rotDuration * rotLoopCount);


        // 起始時透率隨機
        float fadeStart = UnityEngine.Random.Range(fadeRange.x, fadeRange.y);
        float fadeEnd = UnityEngine.Random.Range(fadeRange.z, fadeRange.w);

        LTDescr d2 = LeanTween.value(gameObject, fadeAnimUpdate, fadeStart, fadeEnd, fadeDuration);
        d2.animationCurve = fadeCurve;
        d2.setLoopPingPong();
        d2.setLoopCount(fadeLoopCount);
        maxTime = Mathf.Max(maxTime, fadeDuration * fadeLoopCount);


        // 起始時縮放隨機
        float scaleStart = UnityEngine.Random.Range(scaleRange.x, scaleRange.y);
        float scaleEnd = UnityEngine.Random.Range(scaleRange.z, scaleRange.w);
        transform.localScale = new Vector3(scaleStart, scaleStart, 1f);

        LTDescr d3 = LeanTween.scale(gameObject, new Vector3(scaleEnd, scaleEnd, 1f), scaleDuration);
        d3.animationCurve = scaleCurve;
        d3.setLoopPingPong();
        d3.setLoopCount(scaleLoopCount);
        maxTime = Mathf.Max(maxTime, scaleDuration * scaleLoopCount);

        return maxTime;
    }

    /// <summary>
    /// Uses the tween value as the alpha for all five fillers and the water, keeping the centre
    /// filler's RGB.
    /// </summary>
    private void fadeAnimUpdate(float t) {
        Color color = fillerCN.color;
        color.a = t;
        fillerCN.color = color;
        fillerLD.color = color;
        fillerLU.color = color;
        fillerRD.color = color;
        fillerRU.color = color;
        if (cellWater != null) {
            cellWater.setColor(ref color);
        }
    }

    /// <summary>
    /// Runs at most once per cell, since init is the only place that resets itemType. Types start
    /// at 1, so type 1 uses prefabItems[0]. Item cells turn off their neighbour monitor colliders.
    /// </summary>
    public void setItemType(int type) {
        if (itemType > 0)
            return;

        if (type <= 0)
            return;

        itemType = type;

        GameObject go = GameObject.Instantiate(prefabItems[type - 1]) as GameObject;
        go.transform.parent = transform;
        go.transform.Identity();

        curItem = go.GetComponent<Item>();
        curItem.host = this;

        foreach (var m in neiMonitors) {
            m.collider2D.enabled = false;
        }
    }

    /// <summary>
    /// Always uses prefabItems[3] and leaves itemType unchanged, so change still treats the cell as
    /// plain.
    /// </summary>
    public void setItemGold() {
        GameObject go = GameObject.Instantiate(prefabItems[3]) as GameObject;
        go.transform.parent = transform;
        go.transform.Identity();

        curItem = go.GetComponent<Item>();
        curItem.host = this;
    }

    /// <summary>
    /// Takes the cell out of falling and contact checks, then moves its renderers and effects to
    /// the FG sorting layer with fixed orders.
    /// </summary>
    public void setSpecialBecauseItem3() {
        tail0.gameObject.SetActive(false);

        transform.FindChild("FalldownFX").gameObject.SetActive(false);
        ps1Break.gameObject.SetActive(false);
        touchRangeCollider.gameObject.SetActive(false);
        collider2D.enabled = false;
        foreach (var m in neiMonitors) {
            m.gameObject.SetActive(false);
        }

        renderer.sortingLayerName = "FG";
        renderer.sortingOrder = 600;

        fillerLD.renderer.sortingLayerName = "FG";
        fillerLD.renderer.sortingOrder = 550;

        fillerRD.renderer.sortingLayerName = "FG";
        fillerRD.renderer.sortingOrder = 550;

        cellWater.renderer.sortingLayerName = "FG";
        cellWater.renderer.sortingOrder = 0;

        ps0.renderer.sortingLayerName = "FG";
        ps0.renderer.sortingOrder = 0;

        ps2Break.sortingLayer = "FG";
        ps2Break.sortingOrder = 1000;

        ps3Break.sortingLayer = "FG";
        ps3Break.sortingOrder = 482; //比開局元件高但比扭蛋低
    }
}
