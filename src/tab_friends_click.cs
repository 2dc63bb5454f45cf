/*
 * Handles presses on the friends tab, paired with tabAll; it runs the same sequence as the "all"
 * tab with the roles reversed. A press on the inactive tab plays step_1. Once it stops, if the
 * press was released, step_2 and open follow. Otherwise a coroutine polls until a release (same
 * ending) or until the out-of-control flag is raised, which plays step_2 and drops the control
 * from multi_touch_manager without switching.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class tab_friends_click : MonoBehaviour {
	private bool isMouseDown = false;
	public dfTweenGroup step_1;
	public dfTweenGroup step_2;
	public AudioSource clip; // 点击声音
	//鼠标按下拖动到控件外标识
	private bool isOutOfControl = false;
	public dfButton tabAll;
	private dfButton tabFriends;
	private dfControl _this;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Exchanges all eight colour properties rather than setting fixed ones, so the pair must start
	/// with one active and one inactive style. The tags are set afterwards and read back by
	/// OnMouseDown.
	/// </summary>
	private void activeTab(dfButton actived, dfButton deactived){
		Color32 tmp;
		tmp = actived.TextColor;
		actived.TextColor = deactived.TextColor;
		deactived.TextColor = tmp;
		
		tmp = actived.HoverTextColor;
		actived.HoverTextColor = deactived.HoverTextColor;
		deactived.HoverTextColor = tmp;
		
		tmp = actived.PressedTextColor;
		actived.PressedTextColor = deactived.PressedTextColor;
		deactived.PressedTextColor = tmp;
		
		tmp = actived.FocusTextColor;
		actived.FocusTextColor = deactived.FocusTextColor;
		deactived.FocusTextColor = tmp;
		
		tmp = actived.NormalBackgroundColor;
		actived.NormalBackgroundColor = deactived.NormalBackgroundColor;
		deactived.NormalBackgroundColor = tmp;
		
		tmp = actived.HoverBackgroundColor;
		actived.HoverBackgroundColor = deactived.HoverBackgroundColor;
		deactived.HoverBackgroundColor = tmp;
		
		tmp = actived.PressedBackgroundColor;
		actived.PressedBackgroundColor = deactived.PressedBackgroundColor;
		deactived.PressedBackgroundColor = tmp;
		
		tmp = actived.FocusBackgroundColor;
		actived.FocusBackgroundColor = deactived.FocusBackgroundColor;
		deactived.FocusBackgroundColor = tmp;
		
		//将失活的控件标记出来
		deactived.tag = "deactived_tab";
		actived.tag = "actived_tab";
	}
	//控件本身按下时候的事件
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent){
		isMouseDown = true;
		isOutOfControl = false;
		
		tabFriends = (dfButton)control;
		//标记失活时候不执行动作
		if(tabFriends.tag.Equals("actived_tab")){
			return;
		}
		if(step_1.IsPlaying || step_2.IsPlaying){
			return;
		}
		//播放第一个动画
		step_1.Play ();
		//开启第一个动画播放监听
		StartCoroutine (tweenInListener());
		// Registered here, and removed either on cancel in isMouseDownListener or in open.
		_this = control;
		multi_touch_manager.Instance.add(_this);
	}
	//控件本身释放鼠标的事件
	public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent){
		isMouseDown = false;
	}
	//控件本身移动时候的事件
	public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent){
		//鼠标点击下但是却在控件之外移动确认标识
		if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent)) {
			isOutOfControl = true;
		}
	}
	//动画1播放结束后执行
	IEnumerator tweenInListener(){
		while (true) {
			//动画未播放完则继续等待
			if(step_1.IsPlaying){
				yield return null;
			}else{
				//停止监听
				StopCoroutine ("tweenInListener");
				//是否点击控件以外：
				if (!isMouseDown) {
					//播放动画2
					step_2.Play ();
					//开启第二个动画播放监听
					StartCoroutine (tweenOutListener());
				} else {
					StartCoroutine (isMouseDownListener());
				}
				break;
			}	
		}
		
		
	}
	//动画2播放结束后执行
	IEnumerator tweenOutListener(){
		while (true) {
			//动画未播放完则继续等待
			if(step_2.IsPlaying){
				yield return null;
			}else{
				//停止监听
				StopCoroutine ("tweenOutListener");
				//play clip
				open();
				break;
			}	
		}
	}
	//鼠标在控件域内按下后，鼠标移回控件域内并释放
	IEnumerator isMouseDownListener(){
		while (true) {
			// Once the press is released the flag is no longer checked, so a release always leads
			// to the switch path.
			if(isMouseDown){
				if(isOutOfControl){
					//伸回动画2
					step_2.Play();
					multi_touch_manager.Instance.remove(_this);
					StopCoroutine ("isMouseDownListener");
					break;
				}else{
					yield return null;
				}
			}else{
				StopCoroutine("isMouseDownListener");
				//播放动画2
				step_2.Play ();
				StartCoroutine (tweenOutListener());
				break;
			}
		}
	}
	
	//标签转换函数
	void open(){
		// When remove returns more than zero, no sound plays and both tabs keep their states.
		if (multi_touch_manager.Instance.remove (_this) > 0) {
			return;		
		}
		if (GameConfig.IsCanPlaySound) {
			clip.Play ();
		}
		activeTab (tabFriends, tabAll);
	}
}
