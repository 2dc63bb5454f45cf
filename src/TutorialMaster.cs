/*
 * Drives the step-by-step tutorial, with stepsCount starting at -1 and clamped to at most 4. Each
 * nextMainSteps call clears the current hints, advances the step and lets newStepStart set the
 * texts and call tutorialWorking. Its coroutine nextTextEnabled swaps the top text for the bottom
 * ones after a delay and asks cellMaster to spawn scripted cells. Update keeps the finger on cp0
 * or cp1 in steps 0 and 1, ends step 2 by timer, and from step 3 waits for a tap on "tutorialBG".
 * That tap advances once more; 0.3 seconds later callCellMaster restores the hidden objects and
 * ends tutorial mode.
 */
using UnityEngine;
using System.Collections;

public class TutorialMaster : MonoBehaviour {
	
	//用来监控 游戏机中出现的cell; cp0 = 游戏机中所有cell中 最靠近鱼儿的那个; cp1 = 除去cp0 剩下中唯二距离鱼儿近的那个
	public int cellCounts;
	public CellPoss cp0;
	public CellPoss cp1;

	public float timeIntervals=3;
	public GameObject[] objectsArray;
	public pause_click pck;
	public dfTweenGroup dfg;
	private float  startFlashTime;
	public SpriteRenderer spriteRendererLittleBox;
	public SpriteRenderer spriteRendererBiggerBox;
	public GameObject tutorialArrow;
	private bool isOnly=true;
	private bool quitTutorial;
	public dfLabel tutorialTextAbove;
	public dfLabel tutorialTextUnder;
	public dfLabel tutorialTextAnotherUnder;
	public dfTweenGroup tutorialTextAboveTfG;
	public dfTweenGroup tutorialTextUnderTfG;
	public dfTweenGroup tutorialTextAnotherUnderTfG;
	private dfTweenPlayableBase aboveDfpb;
	private dfTweenPlayableBase underDfpb;
	private dfTweenPlayableBase underAnotherDfpb;
	private int stepsCount=-1;
	public CellMaster cellMaster;
	public Transform fingerTransform;
	public BoxCollider2D bc2d;
	public SpriteRenderer tutorialFingerSpirte;
	private Vector3 tutorialFingerBoundsSize;
	public dfCheckbox dfcb;
	
	void Start () {
		startFlashTime = Time.time;
		// The third tween of each text group is detached and kept as its hide tween, so Play on
		// the group runs only the appearing tweens. Each group needs at least three tweens.
		aboveDfpb = tutorialTextAboveTfG.Tweens [2];
		tutorialTextAboveTfG.Tweens.Remove (aboveDfpb);
		underDfpb = tutorialTextUnderTfG.Tweens [2];
		tutorialTextUnderTfG.Tweens.Remove (underDfpb);
		underAnotherDfpb = tutorialTextAnotherUnderTfG.Tweens[2];
		tutorialTextAnotherUnderTfG.Tweens.Remove (underAnotherDfpb);
		tutorialFingerBoundsSize = tutorialFingerSpirte.bounds.size * 0.5f;
		dfcb.IsVisible = false;
	}
	
	// Update is called once per frame
	void Update () {
		tracingCell ();
		// Keeps stepsCount within -1..4 even if nextMainSteps is called more times than there are
		// steps.
		stepsCount=Mathf.Clamp(stepsCount,-1,4);
		if(stepsCount==2){
			if(isOnly){
				// isOnly makes this Invoke happen once; with the default timeIntervals of 3, step
				// 2 ends itself after 13.5 seconds.
				Invoke("nextMainSteps",timeIntervals*4.5f);
				isOnly=false;
			}
		}
		if (quitTutorial) {
			// Taps are polled only from step 3 on and only while quitTutorial, set by the step 3
			// branch of nextTextEnabled, is true.
			if(stepsCount>=3){
				quitTutorials();}
				}
	}
	void tracingCell(){
		switch(stepsCount){
		case 0:
			traceCellPosition(cp0);
			break;
		case 1:
			if(cp1!=null&&cp0!=null)
			{
				// In step 1 the finger goes to whichever of the two cells lies further left: if
				// cp1 is right of cp0, cp1 is replaced by cp0.
				if(cp1.transform.position.x>cp0.transform.position.x){
					cp1=cp0;
				}
			}
			traceCellPosition(cp1);
			break;
		}
			
	}
	//tutorialWorking(参数只需要第一个不为空)
	void tutorialWorking(SpriteRenderer sr,dfLabel dfl1,dfLabel dfl2,float timeInterval){
		if(sr!=null){
			sr.enabled=true;
		}
		tutorialTextAppearAnimation (tutorialTextAbove, tutorialTextAboveTfG);
		StartCoroutine (nextTextEnabled (dfl1, dfl2, timeInterval)); 
	}
	//tutorialWorking 内 协程处理
	IEnumerator nextTextEnabled(dfLabel dfl1,dfLabel dfl2,float timeInterval){
		// stepsCount is read after this wait, so the branch belongs to the step current at that
		// moment; with timeIntervals 3 the texts swap after 6 seconds and, in step 0, the first
		// cell spawns 9 seconds later.
		yield return new WaitForSeconds (timeInterval * 2);
		switch (stepsCount) {
		case 0:
			tutorialTextHideAnimation (tutorialTextAboveTfG, aboveDfpb);
			tutorialTextAppearAnimation (tutorialTextUnder, tutorialTextUnderTfG);
			tutorialTextAppearAnimation (tutorialTextAnotherUnder, tutorialTextAnotherUnderTfG);
			yield return new WaitForSeconds (timeInterval * 3);

			// Shape index, type and column are set on cellMaster before each tutorialsCellToNext
			// call, which spawns that scripted cell.
			cellMaster.TutorialsShowshapeIndex = 1;
			CellMaster.tutorialsShowType = 0;
			cellMaster.tutorialsShowCol = 1;
			cellMaster.tutorialsCellToNext();
			//当前为第一条时 消失
			tutorialTextHideAnimation(tutorialTextUnderTfG,underDfpb); 
			tutorialTextHideAnimation(tutorialTextAnotherUnderTfG,underAnotherDfpb);
			//显示fingerTransform
			fingerTransform.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			//第二条出现
			cellMaster.TutorialsShowshapeIndex = 24;
			CellMaster.tutorialsShowType = 2;
			cellMaster.tutorialsShowCol = 4;	
			cellMaster.tutorialsCellToNext();
			bc2d.enabled=false;
			break;
		case 1:
			//消失
			tutorialTextHideAnimation(tutorialTextAboveTfG,aboveDfpb); 
			//出现(底部是No.1)
			tutorialTextAppearAnimation(tutorialTextUnder,tutorialTextUnderTfG);
			//出现(底部是No.2)
			tutorialTextAppearAnimation(tutorialTextAnotherUnder,tutorialTextAnotherUnderTfG);
			yield return new WaitForSeconds(timeInterval * 3);
			cellMaster.TutorialsShowshapeIndex = 0;
			CellMaster.tutorialsShowType = 0;
			cellMaster.tutorialsShowCol = 1;	
			cellMaster.tutorialsCellToNext();
			//消失
			tutorialTextHideAnimation(tutorialTextUnderTfG,underDfpb); 
			tutorialTextHideAnimation(tutorialTextAnotherUnderTfG,underAnotherDfpb);
			yield return new WaitForSeconds(0.7f);
			cellMaster.TutorialsShowshapeIndex = 8;
			CellMaster.tutorialsShowType = 0;
			cellMaster.tutorialsShowCol = 3;	
			cellMaster.tutorialsCellToNext();
			bc2d.enabled=false;
			yield return new WaitForSeconds(0.5f);
			fingerTransform.gameObject.SetActive(true);
			break;
		case 2:
			//消失
			tutorialTextHideAnimation(tutorialTextAboveTfG,aboveDfpb); 
			//出现
			tutorialTextAppearAnimation(tutorialTextUnder,tutorialTextUnderTfG);
			tutorialTextAppearAnimation(tutorialTextAnotherUnder,tutorialTextAnotherUnderTfG);
			tutorialArrow.SetActive(true);
			break;
		case 3:
			yield return new WaitForSeconds(0.8f);
			tutorialTextUnder.Text="点击屏幕,交给你了!";
			tutorialTextAppearAnimation(tutorialTextUnder,tutorialTextUnderTfG);
			quitTutorial = true;
			break;
		}
		StopCoroutine ("nextTextEnabled");
	}
	//用来监听屏幕点击事件的 各种方法
	public void nextMainSteps(){
		spriteRendererLittleBox.enabled=false;
		spriteRendererBiggerBox.enabled=false;
		//让指引手指消失
		fingerTransform.gameObject.SetActive(false);
		tutorialArrow.SetActive(false);
		bc2d.enabled=true;
		// From step 2 on the bottom texts are still showing when the step changes, so they are
		// hidden here.
		if (stepsCount >= 2){
			tutorialTextHideAnimation(tutorialTextUnderTfG, underDfpb);
			tutorialTextHideAnimation(tutorialTextAnotherUnderTfG, underAnotherDfpb);
		}
		// Leaving step -1 starts the tutorial: the listed objects, pck and dfg are switched off
		// until callCellMaster turns them back on. Later steps move the finger to (0, 15, 0).
		if (stepsCount != -1) {
			fingerTransform.position = new Vector3(0,15,0);
				} else if (stepsCount == -1) {
			foreach(GameObject item in objectsArray){
				item.SetActive(false);}
			pck.enabled = false;
			dfg.enabled = false;
				}
		// Cell references are dropped when step 1 or later ends, but only if cp1 was set.
		if (cp1 != null && stepsCount>=1) {
			cp1 = null;
			cp0 = null;
		}
		stepsCount++;
				newStepStart ();
	}
	
	void newStepStart(){
		switch(stepsCount){	
		case 0:
			tutorialTextAbove.Text="需击碎3个红块";
			tutorialTextUnder.Text="点击与需求同色的块";
			tutorialTextAnotherUnder.Text="否则小鱼会挂";
			tutorialWorking(spriteRendererBiggerBox,tutorialTextAbove,tutorialTextUnder,timeIntervals);
			break;
		case 1:
			tutorialTextAbove.Text="真棒! 注意数量变化!";
			tutorialTextUnder.Text="再击碎1个红块就好!";
			tutorialTextAnotherUnder.Text="数量超出小鱼会挂";
			tutorialWorking(spriteRendererLittleBox,tutorialTextAbove,tutorialTextUnder,timeIntervals);
			break;
		case 2:
			tutorialTextAbove.Text="真棒! 新的需求来了";
			tutorialTextUnder.Text="注意:同色方块会融合";
			tutorialTextAnotherUnder.Text="方块过多小鱼会挂";
			tutorialWorking(spriteRendererBiggerBox,tutorialTextAbove,tutorialTextUnder,timeIntervals);
			break;
		case 3:
			tutorialTextAbove.Text=string.Empty;
			// The last step shows no box and passes an interval of 0, so its coroutine skips the
			// doubled wait.
			tutorialWorking(null,tutorialTextAbove,tutorialTextUnder,0);
			break;
		}
	}
	
	//手指监听是否点击了bg
	void quitTutorials(){
		if (Input.touchCount > 0 ) {
						// The loop stops at the first touch that hits "tutorialBG", since
						// quitTutorial is cleared there.
						for (int i = 0; i < Input.touchCount && quitTutorial; i++) {
								Collider2D collider2D = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.GetTouch (i).position));
								if (collider2D != null && collider2D.gameObject.name == "tutorialBG") {
									nextMainSteps();
									Invoke("callCellMaster",0.3f);
									quitTutorial = false;
								}
						}
						}
		//鼠标监听是否点击了bg
		Collider2D collider2D2 = null;
		// The mouse check runs only if no touch ended the tutorial this frame, so one frame cannot
		// advance twice.
		if (quitTutorial && Input.GetMouseButtonDown (0)) {
				collider2D2 = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition)); }
		
		
		if (collider2D2 != null){
			if(collider2D2.gameObject.name == "tutorialBG"){
			nextMainSteps();
			Invoke("callCellMaster",0.3f);
			quitTutorial = false;
			}
		}
	}
	void callCellMaster(){
		bc2d.enabled=false;
		//一定是到最后一步 引导结束 以及激活所有关闭的主目录下的游戏
		foreach (GameObject item in objectsArray) {
			item.SetActive (true);
		}
		pck.enabled = true;
		dfg.enabled = true;
		dfcb.IsVisible = true;
		dfcb.IsChecked = false;
		// Storing 0 makes ActiveTutorial disable this component and clear
		// cellMaster.IsTutorialsING on its next Awake.
		PlayerPrefs.SetInt ("tutorial", 0);
		cellMaster.tutorialsEnd ();
	}
	//跟踪鱼方块当前位置
	void traceCellPosition(CellPoss cp){
		if (cp != null) {
			// Outside step 1 the finger is raised by half the cell collider's height; with
			// collider height 2 and finger half size (0.5, 0.8) the offset is (0.35, 0.2), and in
			// step 1 it is (0.35, -0.8).
			float y=cp.transform.GetComponent<BoxCollider2D>().size.y*0.5f;
			if(stepsCount==1){
				y=0;
			}
			Vector3 pointOfFinger = new Vector3 (tutorialFingerBoundsSize.x * 0.7f, y - tutorialFingerBoundsSize.y, 0);
			fingerTransform.position = cp.transform.position + pointOfFinger;
			
				}
		}
	
	void tutorialTextAppearAnimation(dfLabel df,dfTweenGroup dfg){
		if (!df.IsVisible) {
						df.IsVisible = true;
				}
		dfg.Play ();	
		if(GameConfig.IsCanPlaySound) {
			// The text sound comes from the AudioSource on this object and plays only when
			// GameConfig allows sound.
			GetComponent<AudioSource>().Play();
		}
		}
	
	void tutorialTextHideAnimation(dfTweenGroup dfg,dfTweenPlayableBase dfpb){
		dfg.Stop();
		// Stopping the group halts any appear tween still running before the detached hide tween
		// starts.
		dfpb.Play();}
	
}
