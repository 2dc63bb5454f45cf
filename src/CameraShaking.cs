/*
 * Runs a camera zoom-in, shake and return sequence around a cleared chain of cells.
 * setCameraMoveTarget stores the touch point and the cell list; once beginMove is true, Update
 * clamps that point inside the zoomed view and cameraMoveEffect zooms and pans each frame, while
 * popupError places the warning labels on the first frame. When the zoom-in settles,
 * cameraMoveEffect starts the back phase, fires the slowed explosion and shake, and schedules
 * resetCameraS; the reset phase then pulls the camera home and forceCameraToOriginalPos restores
 * exact settings and the hidden objects. The phase flags beginMove, backCamera and resetCamera are
 * read by both Update and cameraMoveEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraShaking : MonoBehaviour
{
	public const float originalZoomFactor = 1;						//缩放系数原始值
	public MeshRenderer[] errors = new MeshRenderer[8];				//提示 CHAINS
	public tk2dTextMesh[] errorNumText = new tk2dTextMesh[2];		//提示 P管
	public AnimationCurve cameraMoveMode;							//移动方式

	private List<Vector3> chipsPos = new List<Vector3>();			//走过的三个的芯片位置
	private LinkedList<Cell> linklist = null; 						//走过的三个的芯片
	private Vector3 clickPosition = Vector3.zero; 					//点击目标位置
	private Vector3 tempPos = Vector3.zero; 						//用于临时坐标获取
	private Vector3 clickCellPosition = Vector3.zero; 				//消除的的芯片中心位置
	private Vector3 cameraOriginalPosition = new Vector3(0,0,-10); 	//摄像机原始位置
	public tk2dCamera tkCameras;									//摄像机
	public GameObject mainCameraParent;								//带有震动移动的摄像机
	/// <summary>
	/// Set false after the first frame of a zoom-in, so the labels, the cover collider and the
	/// hidden objects are set up once per sequence.
	/// </summary>
	public bool isOnlyOneTime = true; 								//在执行 beginMove 时 保证一次接受一个命令
	/// <summary>
	/// While true, the next Update records startTime and clears the flag; resetCameraS sets it
	/// again, so the curve time in changeZoomFactor is measured from the latest sequence.
	/// </summary>
	public bool isOnlyOneTime1 = true; 								//在执行 resetCamera 时 保证一次接受一个命令
	/// <summary>
	/// Zoom-in target. Update passes zoomFacGoal + 0.1 as the target, so the end check (within 0.1)
	/// passes once the zoom reaches 1.9.
	/// </summary>
	private float zoomFacGoal = 1.9f;								//缩放系数目标值
	public GameObject ErrorsParent;									//bgChains的父对象
	public int ErrorIndex;											//特效 1,2
	public bool beginMove;											//标记开始移动
	public bool IsFalse;											//禁止点击
	private bool resetCamera;										//复原
	private bool backCamera;										//标记归还摄像机状态
	private bool decreaseCameraSize;								//标记减少摄像机的体积
	public bool isResetCamera;										//禁止点击
	public int errorNumber;											//P管数量
	private float zoomFactorSpeed;									//缩放速度
	private float moveSpeed;										//移动速度

	private float screenWid,screenHig;								//游戏屏幕的宽高

	public GameObject[] invalidObjects = new GameObject[3];			//暂时不用的东西
	private float commonGoTime = 0.3f;								//移动一般时间
	private float commonBackTime = 1f;								//慢动作一般需要的时间（为了获得更好的游戏体验）
	private float backCameraTime = 2f;								//冲击之后转换会原状态的时间

	private float MaxDistanceX,MaxDistanceY; 						//摄像机的移动的边界
	private float tempX,tempY; 										//获得摄像机边界后 中间量
	public Animator errorAnimator; 									//提示警告错误音效
	private float startTime; 										//摄像机闭锁需要的时间
	public BoxCollider2D coverCollider; 							//暂停界面的遮罩
	public pause_click pauseButton;									//暂停按钮

	
	void Start()
	{
		linklist = new LinkedList<Cell>();
	}


	void Update()
	{
		if(isOnlyOneTime1)
		{
			startTime = Time.time;
			isOnlyOneTime1 = false;
		}

		if (beginMove)
		{
			// Worked bounds: orthographicSize 5 on a 16:9 screen gives screenWid 8.89,
			// MaxDistanceX 8.89 - 8.89/1.9 ≈ 4.21 and MaxDistanceY ≈ 2.37; the zoomed view can
			// shift this far before its edge passes the unzoomed one.
			screenWid = tkCameras.CameraSettings.orthographicSize * Screen.width/Screen.height;	//手机屏幕宽度
			MaxDistanceX = screenWid - screenWid/zoomFacGoal;	//边界设置横轴
			MaxDistanceY = tkCameras.CameraSettings.orthographicSize - tkCameras.CameraSettings.orthographicSize/zoomFacGoal;	//边界设置纵轴

			// Clamps the magnitude and then restores the sign, e.g. a click at x = -6 becomes
			// -4.21 with the bounds above.
			tempX = MaxDistanceX >= Mathf.Abs(clickPosition.x)?Mathf.Abs(clickPosition.x):MaxDistanceX;	//计算实际点击坐标在边界内的横坐标
			if(clickPosition.x < 0) tempX = -tempX;
			
			tempY = MaxDistanceY >= Mathf.Abs(clickPosition.y)?Mathf.Abs(clickPosition.y):MaxDistanceY;	//计算实际点击坐标在边界内的纵坐标
			if(clickPosition.y < 0) tempY = -tempY;
			
			tempPos = new Vector3(tempX,tempY,clickPosition.z);	//获得在边界内的临时坐标

			// Dividing by timeScale keeps the rate per real second steady under slow motion, since
			// deltaTime is scaled: at timeScale 1 the zoom gains (1.9 - 1) / 0.3 = 3 per second.
			zoomFactorSpeed = (zoomFacGoal - 1.0f) / (commonGoTime * Time.timeScale);	//相机缩放系数 与 镜头缩放速度
			moveSpeed = Mathf.Abs(tempX )/ (commonGoTime * Time.timeScale);	//相机移动速度

			cameraMoveEffect( tempPos, zoomFacGoal + 0.1f, zoomFactorSpeed, moveSpeed); //改变相机参数

			if (isOnlyOneTime) //保证执行一次
			{
				popupError(); //执行提示
				isOnlyOneTime = false;
				abolishObjects(); //执行无效物体
			}
		}

		if(backCamera) //归还动作
		{
			// Back phase: the target is the origin with a move speed of 0, so the lerp factor is 0
			// and only the zoom drifts toward 1.9.
			zoomFactorSpeed = (0.1f) / (backCameraTime * Time.timeScale);
			moveSpeed = Mathf.Abs(tempX )/ (backCameraTime * Time.timeScale);
			cameraMoveEffect(Vector3.zero,zoomFacGoal, zoomFactorSpeed, 0);
		}

		if(resetCamera) //复原动作
		{
			// Reset phase: (1.9 - 0.9) / (1 × 0.25) = 4 zoom units per second at timeScale 1,
			// heading back to zoom 1.
			zoomFactorSpeed = (zoomFacGoal - 0.9f) / (commonBackTime * 0.25f * Time.timeScale);
			moveSpeed = Mathf.Abs(tempX )/ (commonBackTime * 0.25f * Time.timeScale);
			cameraMoveEffect(cameraOriginalPosition,1.0f,zoomFactorSpeed, moveSpeed);
		}

		if(decreaseCameraSize) //要设置体积抖动
		{
			// By precedence this is 10 / 1 × 0.28 = 2.8 per second of game time, so after
			// beginShakeCamera sets 105 it reaches the lower clamp of 100 in about 1.8 seconds.
			tkCameras.CameraSettings.orthographicPixelsPerMeter -= 10 /commonBackTime*0.28f* Time.deltaTime;
			tkCameras.CameraSettings.orthographicPixelsPerMeter = Mathf.Clamp(tkCameras.CameraSettings.orthographicPixelsPerMeter,100,110);
		}
	}

	/// <summary>
	/// 消除后摄像机移动位置
	/// </summary>
	public void setCameraMoveTarget(Vector3 touchWorldPosition, LinkedList<Cell> list)
	{
		// Only records the target; nothing moves until beginMove is true. IsFalse stays true until
		// resetCameraS clears it.
		IsFalse = true;

		clickPosition = touchWorldPosition;		
		linklist = list;
		
	}

	/// <summary>
	/// 提示信息的位置
    /// 
    /// 这个函数是为了将? 移动到链表的平均位置
	/// </summary>
	private void popupError()
	{
		// Rebuilt on every call, so positions from an earlier chain never add to this average.
		chipsPos.Clear();
		foreach (Cell item in linklist) 
		{
			chipsPos.Add(item.transform.position);//将走过的芯片的位置信息 传入 chipsPos
		}
		Vector3 tempClickPos = Vector3.zero;
		for (int j = 0;j < chipsPos.Count;j++) 
		{
			tempClickPos += chipsPos[j]; //将走过的芯片的位置信息的坐标 进行相加
		}
		// The labels start at the mean cell position, e.g. cells at x = 0, 1 and 2 put them at x =
		// 1.
		clickCellPosition = tempClickPos / chipsPos.Count; //相加后除与链表长度 获得链表的平均坐标
		ErrorsParent.transform.position = clickCellPosition; //将错误字体的父级物体 移到计算得到的链表的平均坐标处
		
		foreach (tk2dTextMesh item in errorNumText) 
		{
			item.text = errorNumber.ToString(); //改变文本显示的数量
		}

		//如果错误数量是2个 开启或者关闭需要的图片 （semo_cunt 数字的背景 ccc——prefix芯片编号）
		if(ErrorIndex == 2)
		{
			// Enables the first ErrorIndex renderers and disables the rest; any ErrorIndex other
			// than 2 or 6 leaves all renderers as they are.
			for (int i = 0;i<errors.Length;i++)
			{
				if(i < ErrorIndex)
				{
					if(!errors[i].enabled)
					{
						errors[i].enabled = true;
					}
				}				
				else 
				{
					if(errors[i].enabled)
					{
						errors[i].enabled = false;
					}
				}	
			}
		}
		else if(ErrorIndex == 6)
		{
			// With 8 entries the test is i > 1, so indices 2 to 7 are enabled and 0 and 1 are
			// disabled.
			for (int i = errors.Length-1;i >= 0;i--)
			{
				if(i > errors.Length -1 - ErrorIndex)
				{
					if(!errors[i].enabled)
					{
						errors[i].enabled = true;
					}
				}
				else 
				{
					if(errors[i].enabled)
					{
						errors[i].enabled = false;
					}
				}	
			}
		}

		//播放提示 chains音效
		errorAnimator.speed = 10;
		errorAnimator.enabled = true;
		// Tweens the labels from the chain average to the clamped camera target tempPos computed
		// in this frame's Update.
		beginToMoveText(); //将错误提示位置移动
	}

	/// <summary>
	/// 提示芯片爆炸
	/// </summary>
	private void callExplosion()
	{
		// Unity's Invoke counts scaled time, so at 0.25 the shake starts after about 0.6 real
		// seconds and normal speed returns after about 1.6.
		Time.timeScale = 0.25f; ////放缓游戏节奏0.25f

		Invoke("revertTime", 0.4f); //延迟0.4f 恢复游戏节奏times
		Invoke("beginShakeCamera",0.15f);//延迟0.15f 执行震动

		StartCoroutine(CellMaster.Instance.explosion(linklist, clickPosition));//执行爆炸动画
	}

	/// <summary>
	/// 返回摄像机
	/// </summary>
	private void backCameraS()
	{
		backCamera = true;
	}

	/// <summary>
	/// 复原摄像机
	/// </summary>
	private void resetCameraS()
	{
		// Ends the back phase even if its zoom check has not passed, and re-enables clicks.
		backCamera = false;
		resetCamera = true;
		isOnlyOneTime1 = true;
		IsFalse = false;
	}

	private IEnumerator forceCameraToOriginalPos()
	{
		// Overwrites the camera state with exact original values, since the lerp and MoveTowards
		// steps stop near them rather than on them.
		yield return new WaitForSeconds(0.005f);

		mainCameraParent.transform.position = Vector3.zero;
		mainCameraParent.transform.localRotation = Quaternion.identity;
		tkCameras.transform.position = cameraOriginalPosition;
		tkCameras.ZoomFactor = originalZoomFactor;
		tkCameras.CameraSettings.orthographicPixelsPerMeter = 100;
		
		activatingObjec();
	}



	/// <summary>
	/// 慢动作后恢复游戏节奏
	/// </summary>
	private void revertTime()
	{
		Time.timeScale = 1;
	}
	#region 根据情况改变缩放值
	/// <summary>
	/// Returns the curve value at the elapsed time since startTime (divided by timeScale) times
	/// factor while that value is at most 1; otherwise an offset from initialValue that depends on
	/// the phase flags.
	/// </summary>
	private float changeZoomFactor(float initialValue,float factor)
	{
		float chaValue = 0;
		if(!backCamera)
		{
			chaValue = initialValue -1.0f;
		}
		else
		{
			chaValue = initialValue - 2.5f;
		}
		if(resetCamera)
		{
			chaValue = initialValue - 2f;
		}
		if(cameraMoveMode.Evaluate((Time.time - startTime)/Time.timeScale) <= 1.0f)
		{
			chaValue = cameraMoveMode.Evaluate((Time.time - startTime)/Time.timeScale) * factor;
		}
		return chaValue;
	}

	#endregion

	#region 相机移动动画
	/// <summary>
	/// 移动动画
	/// </summary>
	/// <param name="vec3">目标</param>
	/// <param name="zoomFac">目标系数</param>
	/// <param name="zSpeed">缩放系数</param>
	/// <param name="moveSpeed">移动速度</param>
	private void cameraMoveEffect(Vector3 vec3, float zoomFac, float zSpeed,float moveSpeed)
	{
		// Called from Update for the active phase; the position step is shared, and the blocks
		// below adjust the zoom and detect the end of each phase.
		Vector3 cameraPos = tkCameras.transform.position;

		float distanceX = Mathf.Abs(vec3.x - cameraPos.x);
		float distanceY = Mathf.Abs(vec3.y - cameraPos.y);

		float tempZoomFactor = 0;
		float calTemp = 0;

		// The lerp factor moveSpeed × deltaTime moves the camera a fraction of the remaining gap
		// each frame. Y is scaled by distanceY / distanceX so both axes close at about the same
		// rate.
		tkCameras.transform.position = new Vector3(
						Mathf.Lerp (cameraPos.x, vec3.x, moveSpeed * Time.deltaTime), 
						Mathf.Lerp(cameraPos.y,vec3.y,moveSpeed * (distanceX > 0 ? distanceY/distanceX : 1) * Time.deltaTime),
						cameraPos.z);
		
		if(resetCamera)
		{	
			tempZoomFactor = Mathf.MoveTowards(tkCameras.ZoomFactor,zoomFac,zSpeed * Time.deltaTime);//计算了缩放系数
			// Minimum zoom that keeps the view inside the original width, e.g. 8.89 / (8.89 -
			// 4.21) ≈ 1.9; the larger of this and the stepped value is used.
			calTemp = screenWid/(screenWid-Mathf.Abs(tkCameras.transform.position.x)); //计算了屏幕显示面积 移动后面积变小 保证缩放系数大
			tkCameras.ZoomFactor = calTemp >= tempZoomFactor? calTemp:tempZoomFactor;
			// Ends the reset only when the camera's distance from the origin is exactly unchanged
			// this frame.
			if (tkCameras.transform.position.magnitude == cameraPos.magnitude)
			{
				resetCamera = false;
				stopShaking();
				StartCoroutine(forceCameraToOriginalPos());
			}
		}

		if (beginMove) //判断缩放和移动是否结束 记下缩放系数
		{
			tempZoomFactor = Mathf.MoveTowards(tkCameras.ZoomFactor,zoomFac,zSpeed * Time.deltaTime);//计算了缩放系数
			calTemp = screenWid/(screenWid-Mathf.Abs(tkCameras.transform.position.x)) ; //计算了屏幕显示面积 移动后面积变小 保证缩放系数大
			tkCameras.ZoomFactor = calTemp >= tempZoomFactor? calTemp:tempZoomFactor;
			// Passes when the distance from the origin grew by less than 0.003 this frame and the
			// zoom is within 0.1 of the target.
			if (tkCameras.transform.position.magnitude - cameraPos.magnitude < 0.003f && Mathf.Abs(tkCameras.ZoomFactor - zoomFac) <= 0.1f)
			{
				beginMove = false;
				backCameraS(); 	//返回摄像机
				callExplosion(); //爆炸 
				// Half a second of game time later the reset phase takes over; with timeScale at
				// 0.25 that is about 0.8 real seconds.
				Invoke("resetCameraS",0.2f);
			}
			
		}

		if(backCamera)//判断返回摄像机是否动作结束 记下缩放系数
		{
			tempZoomFactor = Mathf.MoveTowards(tkCameras.ZoomFactor,zoomFac,zSpeed * Time.deltaTime);//计算了缩放系数
			tkCameras.ZoomFactor = tempZoomFactor;
			if (Mathf.Abs(tkCameras.ZoomFactor - zoomFac) <= 0.1f)
			{
				backCamera = false;
			}
		}

	}
	#endregion

	#region 震动的实现
	/// <summary>
	/// 开始震动
	/// </summary>
	private void beginShakeCamera()
	{
		decreaseCameraSize = true;
			// 105 is inside the 100 to 110 clamp in Update, which then shrinks it back to 100
			// while decreaseCameraSize is set.
			tkCameras.CameraSettings.orthographicPixelsPerMeter = 105;
			iTweenEvent.GetEvent(mainCameraParent, "ShakePosition").Play();
			iTweenEvent.GetEvent(mainCameraParent, "ShakeRotation").Play();
	}

	/// <summary>
	/// 停止震动
	/// </summary>
	private void stopShaking()
	{
		iTweenEvent.GetEvent(mainCameraParent, "ShakePosition").Stop();
		iTweenEvent.GetEvent(mainCameraParent, "ShakeRotation").Stop();
	}
	
	#endregion

	#region 提示信息
	/// <summary>
	/// 开始移动提示信息
	/// </summary>
	private void beginToMoveText()
	{
		// The short 0.0883-second tween makes the labels follow the camera target almost at once.
		iTween.MoveTo(ErrorsParent,tempPos,0.0883f);
	}

	#endregion

	/// <summary>
	/// 隐藏无关物体 并禁用暂停按钮
	/// </summary>
	private void abolishObjects()
	{
		// The cover collider blocks input while the sequence runs; activatingObjec reverses every
		// change made here.
		coverCollider.enabled = true;
		pauseButton.enabled = false;
		foreach (GameObject item in invalidObjects) 
		{
			item.SetActive(false);
		}
	}

	/// <summary>
	/// 恢复无关物体 并启用暂停按钮
	/// </summary>
	private void activatingObjec()
	{
		 coverCollider.enabled = false;
		pauseButton.enabled = true;
		foreach (GameObject item in invalidObjects) 
		{
			item.SetActive(true);
		}
	}

}
