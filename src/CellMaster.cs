/*
 * Runs a falling-block board held in cellMatrix, indexed [row, col] with row 0 at the bottom. Each
 * LateUpdate refreshes waterline cells, spawns a random shape at the column tops on a clock or a
 * tutorial trigger, then, if mergeDirty is set, groups connected cells and merges them. A touch
 * flood-fills the touched cell's neighbours out of the matrix into a group. The group then either
 * explodes (cells are recycled and fall compacts the columns) or, in the tutorial, is put back.
 * Removed cells go to a pool for reuse, and Awake must build the shape table before any spawn.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;



//方块管理器
public sealed class CellMaster : MonoBehaviour
{
	//教程关卡相关参数 0.06
	public const float celldownSpeedPro = 0.4f;
	public const int tutorialsTaskNum = 3; // 教程任务数量
	public const int tutorialsTaskType = 0; // 教程点击类型
	
	
    /// <summary>
    /// Assigned in Awake; exposed through Instance.
    /// </summary>
    private static CellMaster instance;
	
	public CameraShaking cameraShake; //抖动
    public CellChipFX chipFX;
    public FXRoot fxRoot;
	
	//教程
	private TutorialMaster fla;
	
	/// <summary>
	/// Cell type used for every tutorial spawn; it is static, and a tutorial touch sets it back to
	/// 2.
	/// </summary>
	public static int tutorialsShowType=2;
	
    public GameObject cellPrefab;
    public Color[] cellColors;
    private Color[] subColors;
    [Range(1, 10)]
    public int totalTypeNum;
    [Range(1, 10)]
    public int currentTypeNum;
    public float cellSize;
    private float cellSizeSq;
    [Range(1, 20)]
    public int totalRow;
    [Range(1, 20)]
    public int totalCol;
    /// <summary>
    /// Rows grow upward: topIndex stacks new cells above the highest occupied row and fall moves
    /// cells toward row 0.
    /// </summary>
    private Cell[,] cellMatrix;
    /// <summary>
    /// Inactive cells waiting for reuse; createCell only looks at the first node, and only takes it
    /// when its refCount is 0.
    /// </summary>
    private LinkedList<Cell> cellPool = new LinkedList<Cell>();
    public float bornLocationY = 20;
    private Camera mainCamera;
    private Cell touchedCell;
    private LinkedList<Cell> touchedGroup = new LinkedList<Cell>();
    private Transform floatingParent;
    private Vector3 floatingLastPos;
    /// <summary>
    /// Indexed [shape, row, col]; a 1 marks an occupied slot in a 4x4 mask.
    /// </summary>
    private int[, ,] shapes;
    /// <summary>
    /// Rightmost occupied column + 1 per shape, used to keep a spawned shape inside totalCol.
    /// </summary>
    private int[] shapeWides;
    /// <summary>
    /// Per-spawn record of the cells that makeAny created, cleared before each spawn.
    /// </summary>
    private Cell[,] newCells = new Cell[4,4];
    public bool floatingEnable = true;
    public bool produceEnable;
    /// <summary>
    /// Start and reset set this to 10000, so the first non-tutorial produce call spawns at once.
    /// </summary>
    public float produceClock;
    public float produceInterval = 1;
    [Range(0, 1)]
    public float mainColorProb = 0.6f;
    private bool mergeDirty;
    public bool mergeEnable = true;
    public bool chipEnable = true;
    public float cellSpeedWeakenRatio = 0.5f;
    /// <summary>
    /// Scratch list filled by computeWaterline with one connected group, cleared after that group
    /// is processed.
    /// </summary>
    private LinkedList<Cell> waterlineList = new LinkedList<Cell>();
    public bool itemEnable = true;
    public float cellFallSpeedRatio = 1;
    public float produceSpeedRatio = 1;
    public float cellSpeed = 5;
    public float mainColorShapeProb0 = 0.35f;
    public float offColorShapeProb0 = 0.6f;
    
	
	
	
    /// <summary>
    /// Each increaseItem call adds this to itemProduceRatio and then grows it by
    /// itemIncreaseRatioAcce. With 0.05 and 0.01, three calls give 0.05 + 0.06 + 0.07 = 0.18.
    /// </summary>
    public float itemIncreaseRatio;
    /// <summary>
    /// Value after JSON loading; reset restores itemIncreaseRatio to it.
    /// </summary>
    private float itemIncreaseRatioStart;
    public float itemIncreaseRatioAcce;
    /// <summary>
    /// Read as thresholds: the first index whose value exceeds a uniform draw picks item type
    /// index+1. For {0.5, 0.8, 1}, a draw of 0.6 gives type 2.
    /// </summary>
    public float[] itemTypeRatios;
    /// <summary>
    /// Chance that a created cell becomes an item; it is set to 0 whenever that draw succeeds.
    /// </summary>
    private float itemProduceRatio;
    /// <summary>
    /// Cells carrying an item type; used to cap how many of each type exist at once.
    /// </summary>
    private LinkedList<Cell> itemList = new LinkedList<Cell>();
    public int itemGoldComboNum = 20;
    public bool forceProduceWishCell;
    public AudioClip[] itemCellSounds;
	
	public bool IsTutorialsING {
		get { return isTutorialsING; }
		set { isTutorialsING = value; }
	} // 是否在引导中
	private bool isTutorialsING=true; // 是否在引导中
	/// <summary>
	/// Stays true until the first isTutorialsTask call.
	/// </summary>
	private bool isTutorialsControlTask=true; // 是否可以控制教程
	public int tutorialsShowCol=2; // 教程方块掉落的列
	public bool isCanCreatCell;
	private int tutorialsShowshapeIndex=5;
	/// <summary>
	/// Makes the first isTutorialsTask call the only one that advances the tutorial.
	/// </summary>
	private bool isOne=true;

    public static CellMaster Instance
    {
        get { return instance; }
    }

    public Cell[,] CellMatrix
    {
        get { return cellMatrix; }
    }

    public bool MergeDirty
    {
        get { return mergeDirty; }
        set { mergeDirty = value; }
    }
	
    private void Awake()
    {
		// cellMatrix is sized here from inspector values, so later changes to totalRow or totalCol
		// do not resize it.
		instance = this;
		
        mainCamera = Camera.main;
        cellMatrix = new Cell[totalRow, totalCol];
        // makeAny indexes shapes and shapeWides, so this must run before any spawn.
        initShapes();
    }
	
	/// <summary>
	/// Overrides inspector item settings from the "fish"/"itemcreatpro" shop JSON. A missing field
	/// keeps the inspector value. The ratio array is copied only when its length equals
	/// itemTypeRatios.Length; otherwise it is ignored entirely.
	/// </summary>
	private void itemDataInit()
	{
		JSONObject fishRoot = DownloadShopData.ShopTextJson.GetField("fish");
		if (fishRoot!=null)
		{
			JSONObject itemcreatproRoot = fishRoot.GetField("itemcreatpro");
			if (itemcreatproRoot!=null)
			{
				JSONObject ratiosJson = itemcreatproRoot.GetField("itemTypeRatios");
				JSONObject itemIncreaseRatioJson = itemcreatproRoot.GetField("itemIncreaseRatio");
				JSONObject itemIncreaseRatioAcceJson = itemcreatproRoot.GetField("itemIncreaseRatioAcce");
				if (itemIncreaseRatioAcceJson!=null)
					itemIncreaseRatioAcce = itemIncreaseRatioAcceJson.f;
				if (itemIncreaseRatioJson!=null)
					itemIncreaseRatio = itemIncreaseRatioJson.f;
                if (ratiosJson!=null && ratiosJson.type==JSONObject.Type.ARRAY)
                {
                    List<JSONObject> ratiosRootArr = ratiosJson.list;
                    if (ratiosRootArr.Count==itemTypeRatios.Length)
                    {
                        for (int j = 0, count = itemTypeRatios.Length; j < count; ++j)
                        {
                            itemTypeRatios[j] = ratiosRootArr[j].f;
                        }
                    }
                }
			}
		}
	}

    private void Start()
    {
        itemDataInit();
        // Captured after the JSON override, so reset restores the configured value, not the
        // accumulated one.
        itemIncreaseRatioStart = itemIncreaseRatio;
		
		// Requires a scene object named "tutorials" with a TutorialMaster component.
		fla = GameObject.Find("tutorials").GetComponent<TutorialMaster>();
		
        if (floatingEnable)
        {
            floatingParent = WaterMaster.Instance.floatingWater.floatingCenter;
            transform.parent = floatingParent;
            Vector3 pos = transform.localPosition;
            pos.x = -4.2f;
            transform.localPosition = pos;
        }
        produceClock = 10000;
    }

    private void LateUpdate()
    {
        // produce sets mergeDirty, so cells spawned this frame are grouped and merged by
        // checkMerge in the same frame.
        updateCellWater();

        produce();

        checkMerge();
    }

    /// <summary>
    /// Only cells still in cellMatrix are recycled; their item objects are destroyed first.
    /// </summary>
    public void reset()
    {
        chipFX.reset();
        fxRoot.reset();
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                Cell cell = cellMatrix[row, col];
                if (cell != null)
                {
                    cellMatrix[row, col] = null;
                    if (cell.curItem != null)
                    {
                        Destroy(cell.curItem.gameObject);
                    }
                    recycleCell(cell);
                }
            }
        }
        produceEnable = true;
        produceClock = 10000;
        itemProduceRatio = 0;
        itemIncreaseRatio = itemIncreaseRatioStart;
        itemList.Clear();
		
		
    }

	//教程下一步 方块生成
	public void tutorialsCellToNext()
	{
		// Consumed by produce in the next LateUpdate, which spawns one shape and clears it.
		isCanCreatCell = true;
	}

	/// <summary>
	/// Returns true only once while the tutorial runs, because the first call clears
	/// isTutorialsControlTask.
	/// </summary>
	public bool isTutorialsTask() // 控制
	{
		if (isTutorialsING &&  isTutorialsControlTask==true)
		{
			if (isOne)
			{
				fla.nextMainSteps();
				isOne = false;
			}
			isTutorialsControlTask = false;
			return true;
		}
		else return false;
	}

	//教程方块生成类型
	public int TutorialsShowType {
		set {
			tutorialsShowType = value;
		}
	}

	//教程方块大小索引
	public int TutorialsShowshapeIndex {
		set { tutorialsShowshapeIndex = value; }
	}
	
	// 教程最后完结设置
	public void tutorialsEnd()
	{
		isTutorialsING = false;
		// Unlike the 10000 used elsewhere, a zero clock makes the first normal spawn wait a full
		// produceInterval.
		produceClock = 0;
		Main.Instance.GetComponent<LevelMaster>().reset();
	}
	
    /// <summary>
    /// Normal mode advances the clock by deltaTime * produceSpeedRatio; with produceInterval 1 and
    /// ratio 2, a shape spawns every 0.5 s. A pending skill fire forces a spawn regardless of the
    /// clock.
    /// </summary>
    private void produce()
    {
		if (isTutorialsING)
		{
			if (isCanCreatCell)
			{
				System.Array.Clear(newCells, 0, newCells.Length); // 清空newCells
				makeAny();
				isCanCreatCell = false;
				mergeDirty = true;
			}
		}
		else
		{
		    if (produceEnable)
		    {
		        produceClock += Time.deltaTime * produceSpeedRatio;
		        if (SkillScript_Blue.isNeedFireBlue() || SkillScript_Green.isNeedFireGreen() || SkillScript_Yellow.isNeedFireYellow() || produceClock >= produceInterval)

		        {
		            produceClock = 0;
		            System.Array.Clear(newCells, 0, newCells.Length);
		            makeAny();
		            mergeDirty = true;
		        }
		    }
		}
    }
	
    /// <summary>
    /// Priority order: a pending skill (blue, green, yellow) returns early, then a gold cell when
    /// the combo count is reached, then a random item.
    /// </summary>
    private Cell createCell() //内部创建方块
    {
        Cell cell = null;

        if (cellPool.Count > 0)
        {
            LinkedListNode<Cell> node = cellPool.First;
            Cell existingCell = node.Value;
            if (existingCell.refCount == 0)
            {
                cell = existingCell;
                cellPool.RemoveFirst();
                cell.gameObject.SetActive(true);
            }
        }
        if (cell == null)
        {
            GameObject go = Instantiate(cellPrefab) as GameObject;
            cell = go.GetComponent<Cell>();
            cell.transform.parent = transform;
        }

        cell.moveSpeed = cellSpeed;
        cell.init();
        
        // Each skill check consumes its pending fire, so one cell carries at most one skill.
        if (SkillScript_Blue.isNeedFireBlue())
        {
            SkillScript_Blue.hasFireBlue();
            int skillid = 2; //蓝色道具id
            playSkillCellSound(skillid);
            cell.setItemType(skillid);
            itemList.AddLast(cell);
            return cell;
        }
        if (SkillScript_Green.isNeedFireGreen())
        {
            SkillScript_Green.hasFireGreen();
            int skillid = 1; //绿色青苹果道具id
            playSkillCellSound(skillid);
            cell.setItemType(skillid);
            itemList.AddLast(cell);
            return cell;
        }
        if (SkillScript_Yellow.isNeedFireYellow())
        {
            SkillScript_Yellow.hasFireYellow();
            int skillid = 3; //黄色香蕉道具id
            playSkillCellSound(skillid);
            cell.setItemType(skillid);
            itemList.AddLast(cell);
            return cell;
        }
        
        
        bool isCreatGold = false;
        //全局---第3条鱼死之前会生成  
        if (Main.Instance.comboGoldCount >= Main.Instance.GoldCreatComboNum)
        {
            // The combo counter is zeroed when consumed, so one gold cell is made per threshold
            // reached.
            Main.Instance.comboGoldCount=0;
            isCreatGold = true;
        }
        
        if (isCreatGold)
        {
            //全局生成金砖块
            cell.setItemGold();
        }
        else if (itemEnable && itemProduceRatio > 0 && Random.Range(0f, 1f) < itemProduceRatio)
        {
            // The chance resets even when the per-type cap below blocks the item.
            itemProduceRatio = 0;
            float ctrItemProRatio = Random.Range(0f, 1f);
            
            for (int j = 0, count = itemTypeRatios.Length; j < count; ++j)
            {
                if(ctrItemProRatio < itemTypeRatios[j])
                {
                    int itemType = j + 1;
                    // Caps per type: type 1 up to 3, type 2 up to 2, every other type 1, counted
                    // over itemList.
                    int itemMaxCount = 0;
                    if (j == 0) itemMaxCount = 3;
                    else if (j == 1) itemMaxCount = 2;
                    else itemMaxCount = 1;
                    
                    int itemCurCount = 0;
                    foreach (Cell curCell in itemList)
                    {
                        if (curCell.itemType == itemType)
                            itemCurCount++;

                    }
                    if (itemCurCount < itemMaxCount)
                    {
                        playSkillCellSound(itemType);
                        cell.setItemType(itemType);
                        itemList.AddLast(cell);
                    }
                    // Stops at the first threshold passed, whether or not the item was placed.
                    break;
                }
            }
        }

        return cell;
    }
    /// <summary>
    /// 生成方块声音播
    /// </summary>
    /// <param name="skill_id_"></param>
    private void playSkillCellSound(int skill_id_)
    {
        if (GameConfig.IsCanPlaySound==true)
        {
            // Ids are 1-based, sounds 0-based; an id outside the array plays nothing.
            int sound = skill_id_-1;
            if (itemCellSounds!=null && sound >=0 && sound < itemCellSounds.Length)
            {
                Debug.Log("soundid:    " + sound);
                audio.PlayOneShot(itemCellSounds[sound]);
            }
            
        }
    }

    /// <summary>
    /// Does not clear cellMatrix; callers must null the slot themselves. Temp cells are destroyed,
    /// others are deinitialised, deactivated and pooled; a null argument does nothing.
    /// </summary>
    public void recycleCell(Cell cell)
    {
        if (cell != null)
        {
            if (!cell.IsTemp)
                cell.uninit();
            if (cell.itemType > 0)
            {
                itemList.Remove(cell);
            }
            
            
            if (cell.IsTemp)
                Destroy(cell.gameObject);
            else
            {
                cell.gameObject.SetActive(false);
                cellPool.AddLast(cell);
            }
        }
    }

    // 在顶上生成满足规则的任意方块
    /// <summary>
    /// 在顶上生成满足规则的任意方块
    /// </summary>
    public void makeAny()
    {
        int type = 0;
        int curType = Main.Instance.curType;
        
        // Picks the main type with probability mainColorProb, otherwise a random entry of subType.
        if (Random.Range(0f, 1f) < mainColorProb || forceProduceWishCell)
        {
            type = curType;
        }
        else
        {
            type = Main.Instance.subType[Random.Range(0, Main.Instance.subType.Length)];
        }
        
        int shapeIndex = 0;
        // Shape buckets: index 0 is one cell, 1-2 two, 3-8 three, 9-26 four. For a main-type spawn
        // with mainColorShapeProb0 0.35 and r 0.5, Random.Range(1, 3) gives index 1 or 2.
        if (type == curType)
        {
            float r = Random.Range(0f, 1f);
            if (r < mainColorShapeProb0 || forceProduceWishCell)
                shapeIndex = 0;
            else if (r < 0.7f)
                shapeIndex = Random.Range(1, 3);
            else if (r < 0.9f)
                shapeIndex = Random.Range(3, 9);
            else
                shapeIndex = Random.Range(9, shapes.GetLength(0));
        }
        else
        {
            float r = Random.Range(0f, 1f);
            if (r < offColorShapeProb0)
                shapeIndex = 0;
            else if (r < 0.9f)
                shapeIndex = Random.Range(1, 3);
            else if (r < 1f)
                shapeIndex = Random.Range(3, 9);
            else
                shapeIndex = Random.Range(9, shapes.GetLength(0));
        }

        // The tutorial overrides both the random type and the shape.
        if (isTutorialsING == true) {
			type = tutorialsShowType;
			shapeIndex = tutorialsShowshapeIndex;
			
		}


        // Keeps the shape inside the board: with totalCol 8 and width 3, start is 0..5.
        int start = Random.Range(0, totalCol - shapeWides[shapeIndex] + 1);
		if (isTutorialsING == true) {
			start = tutorialsShowCol;
		}


        // Shape rows are processed from 3 down to 0. Higher shape rows spawn lower on screen
        // (bornLocationY - row * cellSize) and so take the lower matrix slots. A slot is skipped
        // when its column is already full (topIndex == totalRow).
        for (int row = 3; row >= 0; --row)
        {
            for (int col = 0; col < 4; ++col)
            {
                if (shapes[shapeIndex, row, col] != 0)
                {
                    int currCol = start + col;
                    int topRow = topIndex(currCol);
                    if (topRow < totalRow)
                    {
                        Cell cell = createCell();
                        cell.change(type, false);
                        cell.RowIndex = topRow;
                        cell.ColIndex = currCol;
                        cellMatrix[topRow, currCol] = cell;
                        newCells[row, col] = cell;
                        cell.transform.localPosition = new Vector3(currCol * cellSize, bornLocationY - row * cellSize, 0);
                    }
                }
            }
        }
    }

    public Cell get(int rowIndex, int colIndex)
    {
        // Out-of-range indices give null instead of throwing.
        return ((rowIndex >= 0 && rowIndex < totalRow) && (colIndex >= 0 && colIndex < totalCol)) ? cellMatrix[rowIndex, colIndex] : null;
    }

    //返回colIndex列的第一个为空的行
    public int topIndex(int colIndex)
    {
        // Finds the highest occupied row and returns the one above it; gaps below are ignored. A
        // column filled at rows 0..3 returns 4, an empty one returns 0, and a full one returns
        // totalRow.
        int i = totalRow - 1;
        for (; i >= 0; --i)
        {
            if (cellMatrix[i, colIndex] != null)
                break;
        }
        return i + 1;
    }

    //根据位置取得所在格子的方块
    public Cell tryTouchStableCell(Vector3 p)
    {
        // Adds a half-cell offset so each cell centre maps to its own slot; y gives the row and x
        // gives the column. With cellSize 1, local (2.4, 0.6) becomes (2.9, 1.1), so row 1, col 2.
        p -= transform.position;
        float h = cellSize * 0.5f;
        p.x += h;
        p.y += h;
        int x = Mathf.FloorToInt(p.y / cellSize);
        int y = Mathf.FloorToInt(p.x / cellSize);
        if (y >= 0 && y < totalCol && x >= 0 && x < totalRow)
        {
            return cellMatrix[x, y];
        }
        return null;
    }

    //被点到的方块，必须是没被锁定，但没停下来的
    public Cell tryTouchCell(Vector3 sp)
    {
        // A hit on a "CellRange" collider resolves to the Cell on its parent.
        Ray r = mainCamera.ScreenPointToRay(sp);
        RaycastHit2D hit = Physics2D.Raycast(r.origin, r.direction);
        Collider2D collider = hit.collider;
        Cell cell = null;
        if (collider != null)
        {
            if (collider.tag == "Cell")
            {
                cell = collider.GetComponent<Cell>();
            }
            else if (collider.tag == "CellRange")
            {
                cell = collider.transform.parent.GetComponent<Cell>();
            }
        }
        // Cells already exploding (freezeMerge or DeathLock) cannot be touched.
        return (cell != null && !cell.freezeMerge && !cell.DeathLock) ? cell : null;
    }

    //将cell的类型变为下一个类型
    private void changeCellType(Cell cell)
    {
        if (cell != null)
        {
            // Wraps at currentTypeNum: with 4 types, ID 3 becomes 0.
            int typeID = (cell.ID + 1);
            if (typeID >= currentTypeNum)
                typeID = 0;
            change(cell, cell.ID, typeID, true);
        }
    }

    private void change(Cell cell, int oldID, int newID, bool useAnim)
    {
        // Flood-fills through matrix neighbours; a changed cell no longer has oldID, which stops
        // it from being revisited. Only stable cells change.
        if (cell != null && cell.ID == oldID && cell.Stable)
        {
            cell.change(newID, true);
            int row = cell.RowIndex;
            int col = cell.ColIndex;
            if (row - 1 >= 0)
            {
                change(cellMatrix[row - 1, col], oldID, newID, useAnim);
            }
            if (row + 1 < totalRow)
            {
                change(cellMatrix[row + 1, col], oldID, newID, useAnim);
            }
            if (col - 1 >= 0)
            {
                change(cellMatrix[row, col - 1], oldID, newID, useAnim);
            }
            if (col + 1 < totalCol)
            {
                change(cellMatrix[row, col + 1], oldID, newID, useAnim);
            }
        }
    }

    //收集一个组内的方块
    private void buildGroup(LinkedList<Cell> list, ref Vector3 sp)
    {
        Cell targetCell = tryTouchCell(sp);

        linkGroup(ref list, targetCell);
    }

    /// <summary>
    /// Follows the physics neighbour links (neiCells), not the matrix. Z marks a visit: 0 free, -1
    /// grabbed. Grabbed cells are frozen and lifted out of cellMatrix until they are released or
    /// recycled.
    /// </summary>
    private void linkGroup(ref LinkedList<Cell> list, Cell cell)
    {
        if (cell != null && cell.Z == 0 && !cell.DeathLock)
        {
            cell.freezeLocation = true;
            cell.freezeColor = true;
            cell.Z = -1;
            list.AddLast(cell);
            cellMatrix[cell.RowIndex, cell.ColIndex] = null;
            linkGroup(ref list, cell.neiCells[0]);
            linkGroup(ref list, cell.neiCells[1]);
            linkGroup(ref list, cell.neiCells[2]);
            linkGroup(ref list, cell.neiCells[3]);
        }
    }

    //放回没有消除的组内方块
    private void releaseGroup(LinkedList<Cell> list)
    {
        // Undoes linkGroup and restores each cell to the slot given by its RowIndex and ColIndex.
        foreach (Cell cell in list)
        {
            cell.freezeLocation = false;
            cell.freezeColor = false;
            cell.Z = 0;
            cellMatrix[cell.RowIndex, cell.ColIndex] = cell;
        }
    }

    //收集与专递进来的cell相连的方块
    private void checkLink(Cell cell)
    {
        // Uses Z = 1 as its visit mark, like computeWaterline.
        if (cell != null && cell.Z == 0)
        {
            cell.Z = 1;
            touchedGroup.AddLast(cell);
            checkLink(cell.neiCells[0]);
            checkLink(cell.neiCells[1]);
            checkLink(cell.neiCells[2]);
            checkLink(cell.neiCells[3]);
        }
    }

    //纵向补齐空格

    public void fall()
    {
        // Each empty slot, scanned bottom up, pulls the nearest cell above it. Column [A, null,
        // null, B] becomes [A, B, null, null] in one pass, and each moved cell is marked not
        // Stable.
        for (int col = 0; col < totalCol; col++)
        {
            for (int row = 0; row < totalRow; row++)
            {
                Cell curCell = cellMatrix[row, col];
                if (curCell == null)
                {
                    for (int subrow = row + 1; subrow < totalRow; subrow++)
                    {
                        curCell = cellMatrix[subrow, col];
                        if (curCell != null)
                        {
                            curCell.RowIndex = row;
                            curCell.Stable = false;
                            cellMatrix[row, col] = curCell;
                            cellMatrix[subrow, col] = null;
                            break;
                        }
                    }
                }
            }
        }
    }

    private void floating()
    {
        if (floatingEnable)
        {
            if (floatingParent != null)
            {
                // Shifts the board by how far the parent moved since the last call.
                Vector3 pos = floatingParent.localPosition;
                transform.localPosition += (pos - floatingLastPos);
                floatingLastPos = pos;
            }
            else
            {
                floatingParent = WaterMaster.Instance.floatingWater.floatingCenter;
                if (floatingParent != null)
                {
                    floatingLastPos = floatingParent.localPosition;
                }
            }
        }
    }

    /// <summary>
    /// Disables the group's colliders and neighbour links, then merges, slows and locks each cell.
    /// It waits for the rock animation, shows chips, recycles the cells and compacts the columns.
    /// </summary>
    public IEnumerator<WaitForSeconds> explosion(LinkedList<Cell> list, Vector3 sp)
    {
        if (list.Count > 0)
        {
			if (isTutorialsING==true) {
				fla.nextMainSteps();
			}

            float dur = 0;
            foreach (Cell cell in list)
            {
                foreach (CellNeighborMonitor monitor in cell.neiMonitors)
                {
                    monitor.collider2D.enabled = false;
                }
                cell.collider2D.enabled = false;
                cell.touchRangeCollider.enabled = false;
                // Clearing the four links keeps later flood fills from reaching dying cells.
                System.Array.Clear(cell.neiCells, 0, 4);
                cell.tail0.enabled = false;
                cell.tail1.enabled = false;
                cell.merge();
                cell.freezeMerge = true;
                cell.freezeLocation = false;
                cell.CurMoveSpeed *= cellSpeedWeakenRatio;
                cell.DeathLock = true;
                // Only the last cell's animation length sets the wait.
                dur = cell.rockAnim();
            }

            int itemType = list.First.Value.itemType;
            // Only plain (0) or type-4 groups report their type and size to Main.apply.
            if (itemType == 0 || itemType == 4)
                // 全局 专递cell的ID数
            Main.Instance.apply(list.First.Value.ID, list.Count, mainCamera.ScreenToWorldPoint(sp));
            
            // WaitForSeconds uses scaled time, so the 0.1 timeScale on a failed touch stretches
            // it.
            yield return new WaitForSeconds(dur);
            
            if (chipEnable)
                chipFX.show(list);
            foreach (Cell cell in list)
            {
                cell.fxShow();
                recycleCell(cell);
            }
            fall();
        }
    }
    
    //刷新列队进行横向归并
    private void checkMerge()
    {
        if (mergeEnable && mergeDirty)
        {
            mergeDirty = false;
            // computeWaterline marks visited cells, so each connected group is processed once,
            // from its first cell in row-major order. A group at y 2, 3, 3 gets high 3: two cells
            // become waterline cells and all three get curDepth 3.
            foreach (Cell cell in cellMatrix)
            {
                float high = 0;
                computeWaterline(cell, ref high);

                int waterlineListCount = waterlineList.Count;
                if (waterlineListCount > 0)
                {
                    foreach (Cell wc in waterlineList)
                    {
                        wc.isWaterLine = Mathf.Abs(wc.transform.localPosition.y - high) < 0.01f;
                        wc.curDepth = waterlineListCount;
                    }
                    waterlineList.Clear();
                }
            }

            // Merging runs only after every group has its waterline data.
            foreach (Cell cell in cellMatrix)
            {
                if (cell != null)
                {
                    cell.merge();
                }
            }
        }
    }

    private void computeWaterline(Cell cell, ref float high)
    {
        if (cell != null)
        {
            if (cell.Z == 0)
            {
                cell.Z = 1;
                waterlineList.AddLast(cell);
                float lp = cell.transform.localPosition.y;
                // high starts at 0 from the caller and only rises.
                if (high < lp)
                    high = lp;
                computeWaterline(cell.neiCells[0], ref high);
                computeWaterline(cell.neiCells[1], ref high);
                computeWaterline(cell.neiCells[2], ref high);
                computeWaterline(cell.neiCells[3], ref high);
            }
        }
    }

    private void updateCellWater()
    {
        // All update0 calls finish before any update1, so the second phase sees every first-phase
        // result.
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                Cell cell = cellMatrix[row, col];
                if (cell != null && cell.isWaterLine)
                    cell.cellWater.update0();
            }
        }

        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                Cell cell = cellMatrix[row, col];
                if (cell != null && cell.isWaterLine)
                    cell.cellWater.update1();
            }
        }
    }

	/// <summary>
	/// 点击小鱼事件
	/// </summary>
    public void onTouchDown(tk2dUIItem uiItem)
    {

        if (Main.Instance.pausing)
        {
            return;
        }
		
        Vector3 sp = uiItem.Touch.position;
        LinkedList<Cell> group = new LinkedList<Cell>();
        // Grabbing removes the group from cellMatrix before any check runs.
        buildGroup(group, ref sp);
        bool typeCheckSuccess = true;
        if (group.Count > 0)
        {
            int typeID = group.First.Value.ID;
            int itemType = group.First.Value.itemType;


            if (itemType == 0 || itemType == 4)
            {
				// Plain and type-4 groups must match curType or CurLevelFishID and fit curNum:
				// with curNum 5, a group of 3 passes and a group of 6 fails. During the tutorial
				// this test is bypassed.
				if (((typeID == Main.Instance.curType || Main.Instance.CurLevelFishID == typeID) && Main.Instance.curNum - group.Count >= 0) || isTutorialsING == true)
                {

					if (isTutorialsING == true) {
						tutorialsShowType = 2;
                        // 游戏结束
						if (Main.Instance.IsNowEnd == true ) {
							releaseGroup(group);
							return;
						}
						if (Main.Instance.curNum - group.Count < 0) {
							releaseGroup(group);
							return;
						}
						// Only a group of tutorialsTaskType with at most tutorialsTaskNum cells
						// counts; any other group is put back.
						if (typeID != tutorialsTaskType || group.Count > tutorialsTaskNum) {
							
							releaseGroup(group);
							return;
						}
					} 
					
                    
                    
                    //全局---消除鱼，炸弹
                    StartCoroutine(explosion(group, uiItem.Touch.position));

                }
                else
                {
                    typeCheckSuccess = false;
                }
            }
            else
            {
                // Item groups explode without type or count checks.
                StartCoroutine(explosion(group, uiItem.Touch.position));
            }

            if (!typeCheckSuccess)
            {
                if (typeID != Main.Instance.curType)
                {
                    cameraShake.ErrorIndex = 2;
					
                }
                if (Main.Instance.curNum - group.Count < 0)
                {
                    // Set after the type error, so it wins when both apply. errorNumber is the
                    // overflow: curNum 2 with a group of 5 gives 3.
                    cameraShake.ErrorIndex = 6;
                    cameraShake.errorNumber = group.Count - Main.Instance.curNum;
                }
                cameraShake.setCameraMoveTarget(mainCamera.ScreenToWorldPoint(uiItem.Touch.position), group);
                pause();
                // Slows the game to a tenth of normal speed during the error camera move.
                Time.timeScale = 0.1f;
                cameraShake.beginMove = true;
                cameraShake.isOnlyOneTime1 = true;
                cameraShake.isOnlyOneTime = true;
            }
        }
    }

    public void onTouchUp(tk2dUIItem uiItem)
    {
    }
    public void onTouchClick(tk2dUIItem uiItem)
    {
    }

    //生成以格子为单位的图形集合
    private void initShapes()
    {
        // Index 0 is one cell, 1-2 two cells, 3-8 three, 9-26 four; makeAny's random ranges rely
        // on these bounds.
        int[, ,] shapes = new int[27, 4, 4];
        shapes[0, 0, 0] = 1;
        //1
        shapes[1, 0, 0] = 1;
        shapes[1, 1, 0] = 1;
        //2
        shapes[2, 0, 0] = 1;
        shapes[2, 0, 1] = 1;
        //3 
        shapes[3, 0, 0] = 1;
        shapes[3, 1, 0] = 1;
        shapes[3, 1, 1] = 1;
        //4 
        shapes[4, 0, 0] = 1;
        shapes[4, 0, 1] = 1;
        shapes[4, 1, 0] = 1;
        //5 
        shapes[5, 0, 0] = 1;
        shapes[5, 0, 1] = 1;
        shapes[5, 1, 1] = 1;
        //6 
        shapes[6, 0, 1] = 1;
        shapes[6, 1, 0] = 1;
        shapes[6, 1, 1] = 1;
        //7 
        shapes[7, 0, 0] = 1;
        shapes[7, 0, 1] = 1;
        shapes[7, 0, 2] = 1;
        //8
        shapes[8, 0, 0] = 1;
        shapes[8, 1, 0] = 1;
        shapes[8, 2, 0] = 1;
        //9
        shapes[9, 0, 0] = 1;
        shapes[9, 0, 1] = 1;
        shapes[9, 1, 0] = 1;
        shapes[9, 1, 1] = 1;

        //10
        shapes[10, 0, 0] = 1;
        shapes[10, 0, 1] = 1;
        shapes[10, 1, 1] = 1;
        shapes[10, 2, 1] = 1;
        //11
        shapes[11, 0, 1] = 1;
        shapes[11, 1, 1] = 1;
        shapes[11, 2, 0] = 1;
        shapes[11, 2, 1] = 1;
        //12
        shapes[12, 0, 0] = 1;
        shapes[12, 0, 1] = 1;
        shapes[12, 1, 0] = 1;
        shapes[12, 2, 0] = 1;
        //13
        shapes[13, 0, 0] = 1;
        shapes[13, 1, 0] = 1;
        shapes[13, 2, 0] = 1;
        shapes[13, 2, 1] = 1;
        //14
        shapes[14, 0, 0] = 1;
        shapes[14, 1, 0] = 1;
        shapes[14, 1, 1] = 1;
        shapes[14, 2, 1] = 1;
        //15
        shapes[15, 0, 1] = 1;
        shapes[15, 1, 0] = 1;
        shapes[15, 1, 1] = 1;
        shapes[15, 2, 0] = 1;
        //16
        shapes[16, 0, 0] = 1;
        shapes[16, 0, 1] = 1;
        shapes[16, 1, 1] = 1;
        shapes[16, 1, 2] = 1;
        //17
        shapes[17, 0, 1] = 1;
        shapes[17, 0, 2] = 1;
        shapes[17, 1, 0] = 1;
        shapes[17, 1, 1] = 1;
        //18
        shapes[18, 0, 0] = 1;
        shapes[18, 1, 0] = 1;
        shapes[18, 1, 1] = 1;
        shapes[18, 1, 2] = 1;
        //19
        shapes[19, 0, 2] = 1;
        shapes[19, 1, 0] = 1;
        shapes[19, 1, 1] = 1;
        shapes[19, 1, 2] = 1;
        //20
        shapes[20, 0, 0] = 1;
        shapes[20, 0, 1] = 1;
        shapes[20, 0, 2] = 1;
        shapes[20, 1, 0] = 1;
        //21
        shapes[21, 0, 0] = 1;
        shapes[21, 0, 1] = 1;
        shapes[21, 0, 2] = 1;
        shapes[21, 1, 2] = 1;
        //22
        shapes[22, 0, 0] = 1;
        shapes[22, 1, 0] = 1;
        shapes[22, 1, 1] = 1;
        shapes[22, 2, 0] = 1;
        //23
        shapes[23, 0, 1] = 1;
        shapes[23, 1, 0] = 1;
        shapes[23, 1, 1] = 1;
        shapes[23, 2, 1] = 1;
        //24
        shapes[24, 0, 1] = 1;
        shapes[24, 1, 0] = 1;
        shapes[24, 1, 1] = 1;
        shapes[24, 1, 2] = 1;
        //25
        shapes[25, 0, 0] = 1;
        shapes[25, 0, 1] = 1;
        shapes[25, 0, 2] = 1;
        shapes[25, 1, 1] = 1;
        //26
        shapes[26, 0, 0] = 1;
        shapes[26, 0, 1] = 1;
        shapes[26, 0, 2] = 1;
        shapes[26, 0, 3] = 1;

        this.shapes = shapes;

        int len0 = shapes.GetLength(0);
        shapeWides = new int[len0];
        for (int s = 0; s < len0; s++)
        {
            // Scans columns from right to left; the first occupied one sets the width, and setting
            // i = 0 and j = 4 exits both loops. Shape 26 gets width 4, shape 8 width 1.
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (shapes[s, j, i] != 0)
                    {
                        shapeWides[s] = i + 1;
                        i = 0;
                        j = 4;
                    }
                }
            }
        }
    }

    public void pause()
    {
        // Only cells in cellMatrix are paused; a group mid-explosion has already left it.
        produceEnable = false;
        foreach (Cell cell in cellMatrix)
        {
            if (cell != null)
            {
                cell.pause();
            }
        }
    }

    public void resume()
    {
        produceEnable = true;
        foreach (Cell cell in cellMatrix)
        {
            if (cell != null)
            {
                cell.resume();
            }
        }
    }

    public void increaseItem()
    {
        if (itemEnable)
        {
            itemProduceRatio += itemIncreaseRatio;
            itemIncreaseRatio += itemIncreaseRatioAcce;
        }
    }

    public void killOneCell(int killType)
    {
        // foreach over a 2D array runs row-major, so the lowest matching cell goes first, and only
        // that one.
        foreach (Cell cell in cellMatrix)
        {
            if (cell != null && cell.ID == killType)
            {
                Destroy(cell.gameObject);
                break;
            }
        }
    }
}
