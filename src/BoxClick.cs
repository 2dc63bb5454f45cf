/*
 * Plays press animations on a control and, once they finish, runs a purchase action. A press plays
 * tween_in and registers the control with multi_touch_manager. Coroutines then poll each frame
 * until a tween stops, and either play tween_out and call doClick, or play tween_out and
 * unregister without clicking if isOutOfControl was set while held. OnClick takes a separate path
 * through the tween group.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class BoxClick : MonoBehaviour {
	public dfTweenGroup tween;
	private bool isMouseDown;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip;
	private bool isOutOfControl;
	private dfControl _this;
	// Use this for initialization
	void Start () {
		if(tween==null){
			tween=GetComponent<dfTweenGroup>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		// Clicks are ignored while the group is animating, so one click cannot start a second
		// listener.
		if(tween.IsPlaying){
			return;
		}
		tween.Play();
		StartCoroutine(coroutineListener());
	}

	IEnumerator coroutineListener(){
		while (true) {
			if (tween.IsPlaying) {
					yield return null;
			} else {
					StopCoroutine("coroutineListener");
					doClick();
					yield break;
			}
		}
	}
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent){
		isMouseDown=true;
		isOutOfControl=false;
		// A new press during either tween is ignored, but isMouseDown and isOutOfControl are still
		// reset first.
		if(tween_in.IsPlaying || tween_out.IsPlaying){
			return;
		}
		tween_in.Play();
		StartCoroutine(tweenInListener());
		multi_touch_manager.Instance.add (_this = control);
	}
	
	public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent){
		isMouseDown = false;
	}
	
	public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent){
		if(isMouseDown && !Utils.isOutOfControl(control,mouseEvent)){
			isOutOfControl=true;
		}
	}
	IEnumerator tweenInListener(){
		while(true){
			if(tween_in.IsPlaying){
				yield return null;
			}else{
				StopCoroutine("tweenInListener");
				// If released before tween_in ended, go straight to tween_out; if still held, keep
				// polling the button state.
				if(!isMouseDown){
					tween_out.Play();
					StartCoroutine(tweenOutListener());
				}else{
					StartCoroutine(isMouseDownListener());
				}
				yield break;
			}
		}
	}
	IEnumerator tweenOutListener(){
		while(true){
			if(tween_out.IsPlaying){
				yield return null;
			}else{
				StopCoroutine("tweenOutListener");
				doClick();
				yield break;
			}
		}
	}
	
	IEnumerator isMouseDownListener(){
		while(true){
			if(isMouseDown){
				if(isOutOfControl){
					tween_out.Play();
					multi_touch_manager.Instance.remove(_this);
					StopCoroutine("isMouseDownListener");
					yield break;
				}else{
					yield return null;
				}
			}else{
				StopCoroutine("isMouseDownListener");
				tween_out.Play();
				StartCoroutine(tweenOutListener());
				yield break;
			}
		}
	}
	private void doClick(){
		// A positive count from remove ends the call here; sound and purchase only run when it
		// returns zero or less.
		if (multi_touch_manager.Instance.remove (_this) > 0) {
						return;
				}
		if(GameConfig.IsCanPlaySound){
			clip.Play();
		}
		ShopControl.IAPshopping(2);
	}
}
