/*
 * Runs one round of a matching game. resetCondition reads the cell grid and picks a target type
 * and a remaining count, and apply judges each removal against that target. A correct removal adds
 * to the combo and the score, and a wrong one ends the round through defeat. Each LateUpdate
 * advances the combo timer, shrinks the condition bar and lowers the playfield as stable cells
 * pile up. The fields die, pausing and setting are shared across methods and gate input and the
 * end of the round. defeat credits gold and records, then either offers a rebirth or shows
 * statistics. overReborn clears the grid and carries on, while restartGame reloads the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dalnero.Platform;
using com.dalnero.fishandblock;

public sealed class Main : MonoBehaviour
{

	/// <summary>
	/// Result of isShowRebirthUI; none sends showErrorInfo straight to the statistics tween.
	/// </summary>
	public enum rebirthUIType : int
	{
		none = 0,
		DaPoJiLu,
		JiangChaoHaoYou,
		ZhenKeXi
	}

	/// <summary>
	/// The target count is a random roll between these two values, both inclusive, plus the number
	/// of cells of the chosen type already on the grid.
	/// </summary>
	public int conditionNumMin = 5;
	public int conditionNumMax = 10;

	/// <summary>
	/// Holds per-type cell counts while resetCondition picks a target, then is reused to list the
	/// types other than curType.
	/// </summary>
	[System.NonSerialized]
	public int[] 	subType = new int[4];

	/// <summary>
	/// liveRoot's y eases toward waterLine times the stable-cell fraction. Coming within 0.1 of
	/// this line ends the round with reason -2.
	/// </summary>
	public float 	waterLine = -4f;
	/// <summary>
	/// Stable-cell count that drives liveRoot all the way to waterLine. With 24, twelve stable
	/// cells give a fraction of 0.5 and a target y of -2.
	/// </summary>
	public int 		health = 24;

	/// <summary>
	/// Rewritten every frame as 1 minus the stable-cell fraction. It drops below 0 when there are
	/// more stable cells than health; the Range attribute only limits the inspector.
	/// </summary>
	[Range(0f, 1f)]
	public float 	healthRatio = 1f;

	/// <summary>
	/// When false, a wrong removal is still rejected but does not end the round.
	/// </summary>
	public bool 	applyCorrectTouch = true;
	public bool 	applyWaterDrop = true;
	public bool 	applyWaterColor = true;

	public bool 	comboEnable = true;
	/// <summary>
	/// Seconds allowed between successful removals before comboUpdate drops comboNum back to -1.
	/// </summary>
	public float 	comboLimitTime = 1.5f;

    /// <summary>
    /// Assigned in Awake; whichever Main woke last is the one returned.
    /// </summary>
    private static Main instance;
    public static Main Instance {
        get {
            return instance;
        }
    }
	private Camera[]		cameras;

	public Animator errorAnimator = null;
	public GameObject		worldPassage;

	Renderer 		fgRenderer;
	Renderer 		lightRenderer;
	public Renderer 		fgRendererIpad;
	public Renderer 		lightRendererIpad;
	public Renderer 		fgRendererPhone;
	public Renderer 		lightRendererPhone;

	public tk2dSlicedSprite	conditionBack;
	public tk2dSprite 		conditionCell;
	public tk2dTextMesh 	conditionNum;

	public Material 		waterMat0;
	public Material 		waterMat1;
	public Transform 		liveRoot;
	public tk2dUICamera 	inputToggle;
	public GameObject 		top;

	public tk2dTextMesh		scoreNum;
	public GameObject 		comboObj;
	public tk2dTextMesh 	comboNumObj;
	public ParticleSystem	snow;

	public Fish				fish;

	public AudioSource		asMusic;

	public dfPanel pnShop;
	public dfPanel pnSetting;
	public dfPanel pnSetting2;

	public dfTweenGroup pnOverShow;
	public dfTweenGroup pnOverHide;
	public dfTweenGroup pnOverHideForRebirth;
    public dfTweenGroup straight_to_statistic;

	public dfTextbox guiScore;
	public dfTextbox guiCombo;
	public dfTextbox guiHighScore;
	public dfTextbox guiHighCombo;
	public dfTextbox guiDefeatReasonTitle;
	public dfTextbox guiDefeatReasonOutCount;
	public dfTextbox guiDefeatReasonOutCountNum;
	public dfTextbox guiDefeatReasonClickError;
	public dfTextbox guiDefeatReasonWaterDrop;
	public dfTextbox guiGold;
	public dfTextbox guiPlayedTime;


	public GameObject		appraisalPrefab;

	/// <summary>
	/// Index into the cell types and into CellMaster's color table for the current target.
	/// </summary>
	public int  			curType;
	private int 			lastType;

	/// <summary>
	/// Cells of curType still required. curNumTotalReverse holds 1 over the starting count, so the
	/// bar width is proportional to what is left.
	/// </summary>
	public int  			curNum;
	float					curNumTotalReverse;

	/// <summary>
	/// comboNum rests at -1, so the first hit in a chain makes it 0 and only the second and later
	/// hits show combo text.
	/// </summary>
	float 					comboClock;
	int						comboNum;
	int 					comboHighNum;

	public int 				comboGoldCount;	// 连击数目计数器

	int						curScore;

	public bool 			pausing;
	public bool 			setting;

	/// <summary>
	/// 0 while the round is live, 1 after a wrong removal, 2 after the water line is reached;
	/// explosionAll sets it back to 0.
	/// </summary>
	public int 				die;
	// the fish type that always counts in this level (none)
	public int 				CurLevelFishID = -1;
	// the game is over
	public bool IsNowEnd { get { return die != 0; } }

	public bool 			soundEnable;

	public AnimationCurve 	comboTextScaler;
	public WaterZone 		waterZone;

	public AudioClip[] 		clips;

	// 金币搜寻的目标
	public Transform 		goldLocationTrans;
	// 消除的数量
	public int 				lastHitNum;
	/// <summary>
	/// Items registered through notifyItemAffect; their objects are destroyed when the round
	/// restarts.
	/// </summary>
	private LinkedList<Item> activeItems = new LinkedList<Item>();

	float 					gameStartTime;
	
	public float GameStartTime {
		get {
			return gameStartTime;
		}
	}

	public dfTweenGroup coinTween;
	public AudioSource clip;

	public void receiveCoin()
	{
		coinTween.Play();
	}

	/*币掉落机制*/
	//如果时间超过Gold_creatTime
	private int goldCreatTime = 60;
	/// <summary>
	/// Defaults used when the downloaded data lacks a field. Main only exposes the combo number and
	/// the multiplier and does not read them itself.
	/// </summary>
	private int goldCreatComboNum = 5;
	private int goldMultiple = 1;
	public int GoldCreatComboNum
	{
		get
		{
			return goldCreatComboNum;
		}		
	}
	public int GoldMultiple
	{
		get
		{
			return goldMultiple;
		}
	}
	
	/// <summary>
	/// Reads fish.goldcreatdata from the shop JSON, and each of its three fields is optional. The
	/// numbers are truncated by the int cast, so 7.9 becomes 7.
	/// </summary>
	private void goldCreatDataInit()
	{
		JSONObject jsFish=DownloadShopData.ShopTextJson.GetField("fish");
		
		JSONObject jsone=jsFish.GetField("goldcreatdata");
		if(jsone!=null)
		{
			
			JSONObject res_creattime=jsone.GetField("creattime");
			
			JSONObject res_creatcombonum=jsone.GetField("creatcombonum");
			
			
			JSONObject res_creatmultiple=jsone.GetField("creatmultiple");
			
			

			if(res_creattime!=null)
			{
				
				goldCreatTime=(int)res_creattime.n;
			}
			
			if(res_creatcombonum!=null)
			{
				goldCreatComboNum=(int)res_creatcombonum.n;
			}
			
			if(res_creatmultiple!=null)
			{
				goldMultiple=(int)res_creatmultiple.n;
			}
			

		}	
	}
	
	public bool isCanCreatGold()
	{
		// Elapsed time is counted from startGame; before startGame has run, the start time is
		// still 0, so it counts from load.
		if ((Time.time - Main.Instance.GameStartTime) > goldCreatTime)
		{
			return true;
		}
		return false;
	}

	/*重生机制*/
	//当最后的得分超过Rebirth_lowest
	//每局最多只弹出一次
	
	
	private int rebirthLowest;

	private float rebirthFriendPro;
	/// <summary>
	/// Probability threshold compared with a uniform draw in isShowRebirthUI; 0.3 shows the rebirth
	/// offer on roughly 30% of eligible defeats.
	/// </summary>
	private float rebirthShowPro;
	
	/// <summary>
	/// Set when a defeat goes straight to statistics, which blocks the random offer for the rest of
	/// the round; restart clears it.
	/// </summary>
	private bool rebirthHasOver = false;

	/// <summary>
	/// Same pattern as goldCreatDataInit for fish.rebirthdata. lowest is truncated to an int, and
	/// the two probabilities are read as floats.
	/// </summary>
	private void rebirthDataInit()
	{
		JSONObject jsFish=DownloadShopData.ShopTextJson.GetField("fish");
		JSONObject jsone=jsFish.GetField("rebirthdata");
		if(jsone!=null)
		{
			
			JSONObject res_lowest=jsone.GetField("lowest");
			
			JSONObject res_friend1pro=jsone.GetField("friend1pro");

			
			JSONObject res_showreibrth=jsone.GetField("showreibrth");
			

			if(res_lowest!=null)
			{
				
				rebirthLowest=(int)res_lowest.n;
			}
			
			if(res_friend1pro!=null)
			{
				rebirthFriendPro=res_friend1pro.f;
			}
			
			
			if(res_showreibrth!=null)
			{
				rebirthShowPro=res_showreibrth.f;
			}
			

		}
	}
	
	
	private rebirthUIType isShowRebirthUI()
	{
		// The score must strictly exceed the threshold: with a lowest value of 500, a score of
		// exactly 500 gets no offer.
		if(curScore<=rebirthLowest)
		{
			return rebirthUIType.none;
		}
		
		bool istwoFriend=false;//是否有两个朋友
		if(istwoFriend)
		{
			return rebirthUIType.DaPoJiLu;
		}
		
		
		bool isappriserFriend=false;//是否有一个在appraser1的朋友
		
		if(isappriserFriend)
		{
			return rebirthUIType.JiangChaoHaoYou;

		}
		
		if(rebirthHasOver)
		{
			return rebirthUIType.none;
		}
		
		// A fresh draw is made on every call, so repeated calls can give different answers.
		float ran=UnityEngine.Random.Range(0f,1f);
		
		if(ran<rebirthShowPro)
		{
			return rebirthUIType.ZhenKeXi;
		}
		return rebirthUIType.none;
	}
	
	
	public dfPanel diedReason1;
	public dfPanel diedReason2;
	public dfPanel diedReason3;
	public dfLabel blockCount;

	public dfTweenVector3 rebirthEnter;
	public dfTweenVector3 rebirthLeave;
	public dfTweenVector3 statisticEnter;
	public dfTweenVector3 statisticLeave;

	public dfPanel withAd;
	public dfPanel withoutAd;

	public dfPanel nomoneypanel;
	
	/// <summary>
	/// Going to the background opens the second pause panel. showPausePanel2 ignores the call if a
	/// settings panel is already open.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			//游戏暂停或退出
			showPausePanel2();
		}
		else
		{
			//游戏继续
		}
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			//游戏获得焦点进入
		}
		else
		{
			//游戏失去焦点进入
		}
	}

	/// <summary>
	/// Gold earned this round, kept in the encrypted wrapper. goldPaid records how much of it has
	/// already been added to the stored total.
	/// </summary>
	private Dalnero.Platform.MyEncryptInt goldAdd;
	private int goldPaid;	// 本局已存入的金币

	public Dalnero.Platform.MyEncryptInt GoldAdd {
		get {
			return goldAdd;
		}
	}

	public dfLabel coin;
	public dfLabel coin2;
	/// <summary>
	/// Sets the singleton before any Start runs, so other components can reach Main from their own
	/// Start.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		goldAdd = new Dalnero.Platform.MyEncryptInt();
	}
	
	/// <summary>
	/// Shop tuning must be loaded first because both init methods read ShopTextJson. Start keeps
	/// one foreground/light renderer pair and hides the other, and sorts the light (900) under the
	/// foreground (1000) in the FG layer. It then starts the condition cell pulse, applies the
	/// saved music and sound states and plays the opening fade.
	/// </summary>
	void Start()
	{
		cameras=Camera.allCameras;
		
		rebirthDataInit();
		goldCreatDataInit();
		
		
		bool isIpad = false;
		if(isIpad)
		{
			fgRenderer=fgRendererIpad;
			lightRenderer=lightRendererIpad;
			if(fgRendererPhone!=null)
			{
				fgRendererPhone.gameObject.SetActive(false);
			}
			if(lightRendererPhone!=null)
			{
				lightRendererPhone.gameObject.SetActive(false);
			}
			
		}
		else
		{
			fgRenderer=fgRendererPhone;
			lightRenderer=lightRendererPhone;
			if(fgRendererIpad!=null)
			{
				fgRendererIpad.gameObject.SetActive(false);
			}
			if(lightRendererIpad!=null)
			{
				lightRendererIpad.gameObject.SetActive(false);
			}
		}
		
		
		fgRenderer.sortingLayerName 		= 	"FG";
		fgRenderer.sortingOrder 			= 	1000;
		
		lightRenderer.sortingLayerName 		= 	"FG";
		lightRenderer.sortingOrder 			= 	900;
		
		// Calls updateConditionCellColor with values from 0.75 to 1 over 1.3 s, ping-ponging
		// indefinitely.
		LTDescr ltDescr = LeanTween.value(gameObject, updateConditionCellColor, 0.75f, 1f, 1.3f);
		ltDescr.setLoopType(LeanTweenType.pingPong);

		int musicState 								= 	GameConfig.getMusicState();
		asMusic.enabled								=	musicState != 0;
		if(asMusic.enabled)
		{
			asMusic.Play();
		}

		soundEnable									=	GameConfig.getSoundState() != 0;
		
		StartCoroutine(firstEnter());
		
	}
	
	/// <summary>
	/// Shows the top overlay on the Top layer and starts fsFade halfway through, then hides the
	/// overlay after 0.6 s.
	/// </summary>
	IEnumerator<WaitForSeconds> firstEnter()
	{
		top.SetActive(true);
		Renderer r 						= top.renderer;
		r.sortingLayerName 				= "Top";
		r.sortingOrder 					= 0;
		
		AnimationState s 				= top.animation["fsFade"];
		s.normalizedTime 				= 0.5f;
		top.animation.Play("fsFade");
		
		yield return new WaitForSeconds(0.6f);
		top.SetActive(false);
	}
	
	/// <summary>
	/// Marks the game as started and records the start time used for gold and played-time. It shows
	/// the condition UI and resets the round state.
	/// </summary>
	public void startGame()
	{
		isStartGame = true;
		
		gameStartTime = Time.time;
		
		conditionCell.transform.parent.gameObject.SetActive(true);
		lightRenderer.gameObject.SetActive(true);
		conditionBack.gameObject.SetActive(true);
		
		restart();		
	}
	
	/// <summary>
	/// Darkens white by t while keeping it opaque, so t = 0.75 gives RGB 0.75 at alpha 1.
	/// </summary>
	private void updateConditionCellColor(float t)
	{
		Color c = Color.white * t;
		c.a = 1f;
		conditionCell.color = c;
	}

	bool isStartGame = false;
	/// <summary>
	/// die is not checked, so this can return true after a defeat until showErrorInfo pauses.
	/// </summary>
	public bool isGameRun()
	{
		if(pausing||setting)
		{
			return false;
		}
		if(!isStartGame)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs every frame even before startGame, so the combo clock, condition bar and water all
	/// update from load.
	/// </summary>
	void LateUpdate()
	{
		comboUpdate();
		uiAnimUpdate();
		waterDrop();
	}

	/// <summary>
	/// Picks a new target from the live grid. It counts cells per type, chooses the most numerous
	/// type and sets the count to a random roll plus that type's count. It then updates the water
	/// and light colors, sprites and number, and plays a sound if the type changed.
	/// </summary>
	public void resetCondition()
	{
		int typeCount = CellMaster.Instance.currentTypeNum;
	
		System.Array.Clear(subType, 0, 4);
		
		Cell[,] cm 					= CellMaster.Instance.CellMatrix;
		int rows 					= cm.GetLength(0);
		int cols 					= cm.GetLength(1);
		for(int i = 0;i < rows;++i)
		{
			for(int j = 0;j < cols;++j)
			{
				Cell c 				= cm[i, j];
				if(c != null && c.ID < typeCount)
				{
					subType[c.ID]++;
				}
			}
		}
		
		int tem 					= 0;
		int idx 					= -1;
		// Scanning downward with a strict comparison lets the lowest index win ties: counts
		// {3,5,5,0} choose type 1.
		for(int i = 3;i >= 0;--i)
		{
			if(tem < subType[i])
			{
				tem 				= subType[i];
				idx 				= i;
			}
		}
		
		if(idx >= 0)
		{
			curType					= idx;
		}
		else
		{
			// Reached when no cell of an active type is on the grid, for example an empty grid, so
			// the target is chosen at random.
			curType 				= UnityEngine.Random.Range(0, typeCount);
		}
		
		bool isTutorialsTask = CellMaster.Instance.isTutorialsTask();
		if (isTutorialsTask)
		{
			curType = CellMaster.tutorialsTaskType;
		}
	
		// For example, with 4 types and curType 2, subType becomes {0,1,3,0}.
		System.Array.Clear(subType, 0, 4);
		int k 						= 0;
		for(int i = 0;i < typeCount;++i)
		{
			if(i != curType)
			{
				subType[k++]		= i;
			}
		}
		
		// With min 5, max 10, a roll of 7 and 5 target cells on the grid, curNum is 12.
		curNum						= UnityEngine.Random.Range(conditionNumMin, conditionNumMax + 1) + tem;
		if(curNum <= 0)
		{
			curNum 					= 10;
		}
		
		if (isTutorialsTask)
		{
			curNum = CellMaster.tutorialsTaskNum;
		}
	
		// curNum is above 0 at this point from the fallback, unless the tutorial value is 0.
		curNumTotalReverse 			= 1f/curNum;
		
		if(applyWaterColor)
		{
			Color c					= CellMaster.Instance.cellColors[curType];
			waterMat0.SetColor("_MainColor", c);
			waterMat1.SetColor("_MainColor", c);
		}
		
		// Cancelling the running tween first keeps two alpha loops from driving the same light at
		// once.
		LeanTween.cancel(lightRenderer.gameObject);
		// The light color is four entries past the type's water color in cellColors.
		Color lightC 				= CellMaster.Instance.cellColors[curType + 4];
		lightRenderer.sharedMaterial.SetColor("_Color", lightC);
		
		
		LeanTween.alpha(lightRenderer.gameObject, 0.3f, 3f).setLoopPingPong().setLoopCount(0);
		
		conditionBack.dimensions	= new Vector2(500f, 160f);
		conditionBack.SetSprite(curType + 2);
		conditionCell.SetSprite(curType + 6);
		conditionNum.text			= curNum.ToString();
		
		conditionAnim(true);
		// lastType is -1 right after restart, so the first target of a round is silent.
		if(soundEnable && lastType != curType && lastType != -1)
		{
			audio.PlayOneShot(clips[0]);
		}
		
		lastType					= curType;
	}

	/// <summary>
	/// Accepts a removal only if the type matches and the count does not exceed what remains. Combo
	/// is computed before score, so this hit's combo level feeds the multiplier, and reaching zero
	/// immediately picks a new target. On failure, the reason is -1 for a wrong type or the
	/// overshoot count (remaining 3, removed 4 gives 1). die is set after defeat because defeat
	/// only acts while die is 0.
	/// </summary>
	public bool apply(int type, int count, Vector3 pos)
	{
		// A negative type is rejected without touching score, combo or die.
		if(type < 0) return false;
		if(type == curType && curNum - count >= 0)
		{
			lastHitNum				= count;
			computeCombo(pos);
			computeScore(count);
			curNum 					-= count;
			if(curNum > 0)
			{
				conditionNum.text 	= curNum.ToString();
				conditionAnim();
			}
			else
			{
				resetCondition();
			}
			
			MyMaster.Instance.jqWYS(true);

			return true;
		}
		else
		{
			if(applyCorrectTouch)
			{
				if(type != curType)
				{
					defeat(-1);
				}
				else
				{
					defeat(count - curNum);
				}
				die 				= 1;
				
			}
			MyMaster.Instance.jqWYS(false);
			
			return false;
		}
	}

	/// <summary>
	/// While pausing, the clock is frozen. Otherwise, once comboLimitTime elapses without a hit,
	/// the chain breaks and the clock restarts from 0.
	/// </summary>
	private void comboUpdate()
	{
		if(pausing) return;
		comboClock		    		+= Time.deltaTime;
		if(comboClock 				>= comboLimitTime)
		{
			comboClock				= 0f;
			comboNum 				= -1;
		}
	}

	/// <summary>
	/// Base score is n(n-1)*5+10, times 1 plus 0.1 per combo level, truncated. It adds a bonus for
	/// 3 or 4 cells (+30), 5 or 6 (+50), 7 or 8 (+100) and 9 or more (+300). Example: n = 5 at
	/// combo 2 gives 110 * 1.2 = 132, plus 50.
	/// </summary>
	private void computeScore(int n)
	{
		curScore += (int)((n * (n - 1) * 5 + 10) * (1 +  Mathf.Max(0, comboNum * 0.1f)));
		if(n > 2)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(appraisalPrefab);
			tk2dTextMesh tm = obj.GetComponentInChildren<tk2dTextMesh>();
			ComboAnimationHelp caFab = obj.GetComponent<ComboAnimationHelp>();
			if(n > 8)
			{
				curScore 	+= 300;
				tm.text 	= "PERFECT!";
				caFab.colorIndex = 3;
				if(soundEnable) 
					audio.PlayOneShot(clips[9]);
			}
			else if(n > 6)
			{
				curScore 	+= 100;
				tm.text 	= "GREAT!";
				caFab.colorIndex = 2;
				if(soundEnable) 
					audio.PlayOneShot(clips[8]);
			}
			else if(n > 4)
			{
				curScore 	+= 50;
				tm.text 	= "GOOD!";
				caFab.colorIndex = 1;
				
				if(soundEnable) 
					audio.PlayOneShot(clips[7]);
			}
			else
			{
				curScore 	+= 30;
				tm.text 	= "COOL!";
				caFab.colorIndex = 0;
				
				if(soundEnable) 
				{
					audio.PlayOneShot(clips[6]);
				}
			}
			obj.animation.Play();
			
		}
		scoreNum.text 			= curScore.ToString();
	}

	/// <summary>
	/// Each hit resets the clock; comboUpdate already set comboNum to -1 on timeout, so the first
	/// hit after a gap lands at 0. The gold counter advances only once isCanCreatGold is true.
	/// Combo text and CellMaster.increaseItem happen only from combo 1 upward.
	/// </summary>
	private void computeCombo(Vector3 pos)
	{
		if(comboEnable && comboClock < comboLimitTime)
		{
			comboClock 			= 0f;
			++comboNum;
			if(instance.isCanCreatGold())
			{
				++comboGoldCount;
			}
			
			if(comboHighNum < comboNum)
			{
				comboHighNum 	= comboNum;
			}
			if(comboNum > 0)
			{
				// Text size follows the curve evaluated at the combo count, and z is zeroed so the
				// text is placed in the gameplay plane.
				Vector3 v 		= Vector3.one * comboTextScaler.Evaluate(comboNum);
				for(int j = 0, n = comboObj.transform.childCount;j < n;++j)
				{
					comboObj.transform.GetChild(j).localScale = v;
				}
				pos.z 			= 0f;
				comboObj.transform.position = pos;
				comboNumObj.text = comboNum.ToString();
				comboObj.animation.Stop();
	            comboObj.animation.Play();
				
				CellMaster.Instance.increaseItem();
			}
		}
		
	}

	/// <summary>
	/// Puts the combo into the same state as a timeout, so the next hit counts as 0.
	/// </summary>
	public void forceComboReset()
	{
		comboClock				= 0f;
		comboNum 				= -1;
	}

	/// <summary>
	/// Pops the target from scale 2 to 1: all = true animates the whole condition group over 0.6 s,
	/// otherwise just the number over 0.3 s. The cancel stops overlapping pops.
	/// </summary>
	private void conditionAnim(bool all = false)
	{
		GameObject t 			= all ? conditionNum.transform.parent.gameObject : conditionNum.gameObject;
		LeanTween.cancel(t);
		t.transform.localScale 	= new Vector3(2f, 2f, 1f);
		LTDescr d 				= LeanTween.scale(t, Vector3.one, all ? 0.6f : 0.3f);
		d.setEase(LeanTweenType.easeOutCirc);
	}

	private void uiAnimUpdate()
	{
		Vector2 s 				= conditionBack.dimensions;
		// Eases toward 500 times the remaining fraction; 6 of 12 left aims at 250 units, closing
		// about a tenth of the gap per frame at 100 fps.
		s.x 					= Mathf.Lerp(s.x, curNum * curNumTotalReverse * 500f, Time.deltaTime * 10f);
		conditionBack.dimensions = s;
	}

	/// <summary>
	/// Only acts on a change of state: it blocks the world collider and pauses CellMaster. resume
	/// undoes both.
	/// </summary>
	public void pause()
	{
		if(!pausing)
		{
			pausing 			= true;
			banBasicTouch(pausing);
			CellMaster.Instance.pause();
		}
	}

	public void resume()
	{
		if(pausing)
		{
			pausing 			= false;
			banBasicTouch(pausing);
			CellMaster.Instance.resume();
		}
	}
	
	/// <summary>
	/// Clears registered items and resets the rebirth count. It disables input, fades the overlay
	/// in from transparent, culls every camera so nothing renders, and reloads the Main scene.
	/// </summary>
	private void restartGame()
	{
		pnSetting2.IsEnabled 	= true;
		pnSetting2.IsVisible 	= false;
		
		foreach(Item item in activeItems)
		{
			if(item != null)
			{
				Destroy(item.gameObject);
			}
		}
		activeItems.Clear();
		
		
		ShopControl.resetBattleRebirthCount();
		inputToggle.enabled 	= false;
		top.SetActive(true);
		Renderer r 				= top.renderer;
		r.sortingLayerName 		= "Top";
		r.sortingOrder 			= 0;
		top.animation.Stop();
		top.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
		top.animation.Play("fsFade");
		
		foreach(Camera c in cameras)
		{
			c.cullingMask 		= 0;
		}
		MyLoading.toNextScene("Main");			
	}

	/// <summary>
	/// In-scene restart: the same teardown, then restart after 0.5 s, then 0.6 s later the overlay
	/// is hidden and input is enabled again.
	/// </summary>
	IEnumerator<WaitForSeconds> restartDelay()
	{
		pnSetting2.IsEnabled 	= true;
		pnSetting2.IsVisible 	= false;
		
		foreach(Item item in activeItems)
		{
			if(item != null)
			{
				Destroy(item.gameObject);
			}
		}
		activeItems.Clear();
		
		ShopControl.resetBattleRebirthCount();
		
		inputToggle.enabled 	= false;
		top.SetActive(true);
		Renderer r 				= top.renderer;
		r.sortingLayerName 		= "Top";
		r.sortingOrder 			= 0;
		top.animation.Stop();
		top.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
		top.animation.Play("fsFade");
		
		yield return new WaitForSeconds(0.5f);
		
		restart();


		
		yield return new WaitForSeconds(0.6f);
		top.SetActive(false);
		inputToggle.enabled 	= true;
	}

	/// <summary>
	/// lastType is set to -1 before resetCondition so no change sound plays. CellMaster resets
	/// before resetCondition so the counts read the fresh grid. The flags are cleared last, which
	/// reopens play and lets defeat act again.
	/// </summary>
	private void restart()
	{
		lastType 				= -1;
		CellMaster.Instance.reset();
		
		liveRoot.transform.localPosition = new Vector3(0.23f, 0f , 0f);
		resetCondition();
		GetComponent<LevelMaster>().reset();
		
		comboClock				= 0f;
		comboNum				= -1;
		comboHighNum			= 0;
		comboGoldCount			= 0;
		
		curScore				= 0;
		scoreNum.text 			= curScore.ToString();
		
		lastHitNum				= 0;
	
		fish.reset(false);
		
		waterZone.reset();
		
		hideSnow();
		
		banBasicTouch(false);
		
		setting 				= false;
		pausing 				= false;
		die 					= 0;
		rebirthHasOver			= false;
		
	}

	/// <summary>
	/// Counts stable cells and eases liveRoot toward waterLine times their fraction of health. With
	/// health 24 and 24 stable cells, the target is -4, and reaching y below -3.9 ends the round
	/// once thanks to the die check.
	/// </summary>
	private void waterDrop()
	{
		if(applyWaterDrop)
		{
			int n 					= 0;
			Cell[,] cm 				= CellMaster.Instance.CellMatrix;
			int rows 				= cm.GetLength(0);
			int cols 				= cm.GetLength(1);
			for(int i = 0;i < rows;++i)
			{
				for(int j = 0;j < cols;++j)
				{
					Cell c 			= cm[i, j];
					if(c != null && c.Stable)
					{
						n++;
					}
				}
			}
						
			Vector3 p				= liveRoot.transform.localPosition;
			if(die == 0 && p.y < waterLine + 0.1f)
			{
				defeat(-2);
				die 				= 2;
			}
			else
			{
				float percent 		= (float)n / health;
				healthRatio 		= 1f - percent;
				p.y 				= Mathf.Lerp(p.y, waterLine * percent, Time.deltaTime);
				liveRoot.transform.localPosition = p;
			}
		}
	}

	public void banBasicTouch(bool ban)
	{
		worldPassage.collider.enabled		=		!ban;
	}

	/// <summary>
	/// Does nothing if the overlay is already showing, so an active fade is not restarted.
	/// </summary>
	public void showPad(string layerName, int sortingOrder, string animName)
	{
		if(top.activeSelf) return;
		top.SetActive(true);
		Renderer r 						= 	top.renderer;
		r.sortingLayerName 				= 	layerName;
		r.sortingOrder 					= 	sortingOrder;
		top.animation.Play(animName);
	}
	
	public void hidePad()
	{
		top.SetActive(false);
	}
	
	public void showSnow()
	{
		if(snow) snow.Play();
	}
	
	public void hideSnow()
	{
		if(snow) snow.Stop();
	}

	/// <summary>
	/// Flashes the light from transparent white to opaque and back twice over 0.3 s legs, then
	/// onItem2LightAnimComplete restores the target color and the slow loop used by resetCondition.
	/// </summary>
	public void setSpecialLightAnimBecauseItem2()
	{
		LeanTween.cancel(lightRenderer.gameObject);
		lightRenderer.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		LTDescr d = LeanTween.alpha(lightRenderer.gameObject, 1f, 0.3f).setLoopPingPong().setLoopCount(2);
		d.onComplete = onItem2LightAnimComplete;
	}
	
	void onItem2LightAnimComplete()
	{
		Color lightC 	= CellMaster.Instance.cellColors[curType + 4];
		lightRenderer.sharedMaterial.SetColor("_Color", lightC);
		LeanTween.alpha(lightRenderer.gameObject, 0.3f, 3f).setLoopPingPong().setLoopCount(0);
	}
	
	public void showPausePanel()
	{
		if(!setting)
		{
			// A time scale of 0 makes deltaTime 0, which freezes the combo clock, the bar and the
			// water. Touch is banned here only if pause has not already banned it.
			Time.timeScale 		= 0;
			setting 			= true;
			if(!pausing)
			{
				banBasicTouch(true);
			}
			
			pnSetting.Show();
			pnSetting.GetComponent<SettingPanel>().initButtonState();
		}
	}
	
	public void showPausePanel2()
	{
		if(!setting)
		{
			Time.timeScale 		= 0;
			setting 			= true;
			if(!pausing)
			{
				banBasicTouch(true);
			}
			
			// BringToFront keeps this panel above other UI when it opens from the pause callback.
			pnSetting2.Show();
			pnSetting2.BringToFront();
			pnSetting2.GetComponent<SettingPanel2>().initButtonState();
		}
	}

	/// <summary>
	/// Touch is left banned if the game is still in the pausing state.
	/// </summary>
	public void closePausePanel()
	{
		if(setting)
		{
			Time.timeScale 		= 1;
			setting = false;
			if(!pausing)
			{
				banBasicTouch(false);
			}
		}		
	}

	public void closePausePanel2()
	{
		if(setting)
		{
			Time.timeScale 		= 1;
			setting 			= false;
			if(!pausing)
			{
				banBasicTouch(false);
			}
		}
		
		// Hiding runs even when setting was already false.
		pnSetting2.Hide();
		pnSetting2.SendToBack();
	}
	
	
	public void settingRestart()
	{
		// The time scale is restored before the scene reload, since a paused scale would carry
		// into the reloaded scene.
		Time.timeScale 	= 1;
		pause();
		restartGame();
	}
	
	public void settingSound()
	{
		soundEnable 		= !soundEnable;
		// Stored as 1 or 0; Start reads it back on the next load.
		GameConfig.setSoundState(soundEnable ? 1 : 0);
	}

	public void settingMusic()
	{
		if(asMusic.enabled)
		{
			asMusic.Stop();
			asMusic.enabled = false;
		}
		else
		{
			asMusic.enabled = true;
			asMusic.Play();
		}
		GameConfig.setMusicState(asMusic.enabled ? 1 : 0);
	}


	public void notifyItemAffect(Item item)
	{
		activeItems.AddLast(item);
	}

	/// <summary>
	/// Reason &gt; 0 is an overshoot count, -1 a wrong type and -2 the water line. Only the first
	/// call while die is 0 acts. It credits gold and records, fills the rebirth cost into whichever
	/// of the ad and no-ad panels applies, then shows the result either at once or after 1.2 s
	/// depending on the camera shake state.
	/// </summary>
	public void defeat(int reason)
	{
		if(die == 0)
		{
			fish.playDie();

			writeOverPanelScore(reason);
			setGameStatistic(reason);
			
			if(MyADControl.share().isCanPlayAD())
			{
				withAd.transform.FindChild("coin").transform.FindChild("value").GetComponent<dfLabel>().Text = ShopControl.battleRebirthGold().ToString();
				withAd.IsVisible = true;
				withAd.BringToFront();
				withoutAd.IsVisible = false;
			}
			else
			{
				withoutAd.transform.FindChild("coin").transform.FindChild("value").GetComponent<dfLabel>().Text = ShopControl.battleRebirthGold().ToString();
				withAd.IsVisible = false;
				withoutAd.IsVisible = true;
				withoutAd.BringToFront();
			}
		
			if(!CellMaster.Instance.cameraShake.IsFalse)
			{
				showErrorInfo();
			}
			else
			{
				Invoke("showErrorInfo", 1.2f);
			}

		}
	}
	
	/// <summary>
	/// Pauses play, then plays either the rebirth offer or the statistics tween. The statistics
	/// path sets rebirthHasOver, which blocks the random offer for the rest of the round.
	/// </summary>
	private void showErrorInfo()
	{
		errorAnimator.enabled = false;
		pause();
		
		if(isShowRebirthUI()!=rebirthUIType.none)
		{
			pnOverShow.Play();		
		}
		else
		{				
			straight_to_statistic.Play();
			rebirthHasOver=true;
		}
	}
	
	public void overShop()
	{
		// Refreshes both coin labels from the stored gold before filling and showing the shop.
		dfPanel skillPage=pnShop.transform.FindChild("shop_panel").GetComponent<dfPanel>();
		
		
		coin.Text=ShopControl.getGameGold().ToString();
		coin2.Text=ShopControl.getGameGold().ToString();
			
		Utils.fillSkillPanel(skillPage);
		pnShop.Show();
	}
	
	public void backToStart()
	{
		// Restores the time scale and the rebirth count, and culls the cameras, before loading the
		// Start scene.
		Time.timeScale = 1;
		ShopControl.resetBattleRebirthCount();
		
		foreach(Camera c in cameras)
		{
			c.cullingMask 		= 0;
		}
		MyLoading.toNextScene("Start");		
	}
	
	/// <summary>
	/// Reads the rebirth cost back from the label text written by defeat. If stored gold is below
	/// it, the no-money panel opens; otherwise it pays, hides the panel, resumes, resets the combo
	/// and clears the grid.
	/// </summary>
	public void overReborn()
	{
		dfLabel numlabel=null;
		if(MyADControl.share().isCanPlayAD())
		{		
			numlabel= withAd.transform.FindChild("coin").transform.FindChild("value").GetComponent<dfLabel>();	
		}
		else
		{
			numlabel = withoutAd.transform.FindChild("coin").transform.FindChild("value").GetComponent<dfLabel>();
		}
		int oldmoney=int.Parse(numlabel.Text.ToString());
		if(ShopControl.getGameGold()<oldmoney)
		{
			nomoneypanel.BringToFront();
			nomoneypanel.Show();
 		}
        else
        {
            ShopControl.battleRebirth ();
            pnOverHideForRebirth.Play ();
            resume ();
		    forceComboReset ();
		
			StartCoroutine (explosionAll ());
        }
		
	}
	
	/// <summary>
	/// Plays the over-panel hide tween before reloading; overRestart2 reloads without it.
	/// </summary>
	public void overRestart()
	{
		pnOverHide.Play();
		restartGame();
	}
	
	public void overRestart2()
	{
		restartGame();
	}
	
	
	void setGameStatistic(int reason)
	{
		// Reason 0 or below -2 leaves all three panels as they were.
		if(reason > 0)
		{
			diedReason1.IsVisible = true;
			diedReason2.IsVisible = false;
			diedReason3.IsVisible = false;
			blockCount.Text = reason.ToString();
		}
		else if(reason == -1)
		{
			diedReason1.IsVisible = false;
			diedReason2.IsVisible = true;
			diedReason3.IsVisible = false;		
		}
		else if(reason == -2)
		{
			diedReason1.IsVisible = false;
			diedReason2.IsVisible = false;
			diedReason3.IsVisible = true;
		}
	}

	/// <summary>
	/// Round gold is the encrypted total plus a third of the played seconds once past 15 s, so 40 s
	/// adds 13. Only the part above goldPaid is credited, so a second defeat after a rebirth pays
	/// just the new gold. High score and combo are saved only when beaten.
	/// </summary>
	private void writeOverPanelScore(int reason)
	{
		guiScore.Text = curScore.ToString();
		guiCombo.Text = comboHighNum.ToString();
		
		int timecount = (int)GamePlayingTime();
		
		int allAddGold = GoldAdd.readDataShow();
		
		if(timecount>15)
		{
			allAddGold +=timecount/3;
		}
		
		ShopControl.GameGold.addData(allAddGold - goldPaid);
		goldPaid = allAddGold;
		ShopControl.saveGameMoney();
		guiPlayedTime.Text = ""+timecount;
		guiGold.Text = allAddGold+"";
		//highscore
		int highscoreRec = GameConfig.getHighScore();
		if(highscoreRec < curScore)
		{
			highscoreRec = curScore;
			GameConfig.setHighScore(highscoreRec);
		}
		
		//highcombo
		int highcomboRec = GameConfig.getHighCombo();
		if(highcomboRec < comboHighNum)
		{
			highcomboRec = comboHighNum;
			GameConfig.setHighCombo(highcomboRec);
		}
		guiHighScore.Text = highscoreRec.ToString();
		guiHighCombo.Text = highcomboRec.ToString();

		if(reason == -1)
		{
			guiDefeatReasonOutCount.IsVisible = false;
			guiDefeatReasonOutCountNum.IsVisible = false;
			guiDefeatReasonWaterDrop.IsVisible = false;

			guiDefeatReasonClickError.IsVisible = true;
		}
		else if(reason == -2)
		{
			guiDefeatReasonOutCount.IsVisible = false;
			guiDefeatReasonOutCountNum.IsVisible = false;
			guiDefeatReasonClickError.IsVisible = false;

			guiDefeatReasonWaterDrop.IsVisible = true;
		}
		else if(reason > 0)
		{
			guiDefeatReasonClickError.IsVisible = false;
			guiDefeatReasonWaterDrop.IsVisible = false;
			
			guiDefeatReasonOutCount.IsVisible = true;
			guiDefeatReasonOutCountNum.IsVisible = true;
			guiDefeatReasonOutCountNum.Text = reason.ToString();
		}
	}

	public float GamePlayingTime()
	{
		// Clamped to 0 if the clock reads earlier than the start time.
		float f = Time.time - gameStartTime;
		if(f < 0f)
		{
			Debug.Log("time is error!");
			return 0f;
		}
		return f;
	}

	/// <summary>
	/// Empties the grid for a rebirth. Every cell is detached from the matrix at once and starts
	/// its rock animation, and the wait uses the duration returned by the last cell visited (0 on
	/// an empty grid). Then the chip effect and per-cell effects play; cells holding an item are
	/// destroyed and the rest are recycled. Finally the round reopens with die at 0.
	/// </summary>
	private IEnumerator<WaitForSeconds> explosionAll()
	{
		LinkedList<Cell> ll = new LinkedList<Cell>();
		float dur 				= 0f;
		CellMaster cm 			= CellMaster.Instance;
		Cell[,] matrix 					= cm.CellMatrix;
		int rows 				= matrix.GetLength(0);
		int cols 				= matrix.GetLength(1);
		for(int i = 0;i < rows;++i)
		{
			for(int j = 0;j < cols;++j)
			{
				Cell c 			= matrix[i, j];
				if(c != null)
				{
					ll.AddLast(c);
					dur 		= c.rockAnim();
					cm.CellMatrix[c.RowIndex, c.ColIndex] = null;

				}
			}
		}

		yield return new WaitForSeconds(dur);
		
		if(cm.chipEnable)
		{
			cm.chipFX.show(ll);
		}
		
		foreach(Cell c in ll)
		{
			c.fxShow();
			if(c.curItem != null)
			{
				Destroy(c.gameObject);
			}
			else
			{
				cm.recycleCell(c);
			}
		}
		
		die 					= 0;
		fish.reset(true);
	}

/* ADPlayerCallback */
	public void ADPlayerCallback(MyADControl.ADCallbackType type_)
	{
		// Both a completed and a downloaded callback trigger the rebirth; other callback types are
		// ignored.
		if(type_ == MyADControl.ADCallbackType.callback_type_completed)
		{
			overReborn();
		}
		else if (type_ == MyADControl.ADCallbackType.callback_type_diddownload)
		{
			overReborn();
		}
	}
	
	
}
