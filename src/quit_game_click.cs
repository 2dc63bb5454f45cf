/*
 * Drives a press-and-release button on a dfGUI control. A press plays tween_in, then a chain of
 * coroutines polls once per frame: first until tween_in ends, then until the finger lifts or the
 * slide-off flag trips, then until tween_out ends, after which doClick runs. The mouse handlers
 * only set isMouseDown and isOutOfControl, which the coroutines read. A completed click returns to
 * the start screen through main.
 */
using UnityEngine;
using System.Collections;

public class quit_game_click : MonoBehaviour
{
	public dfTweenVector2 smaller;
	
	public dfPanel confirm;
	
	public Main main;
	
	private bool isMouseDown;

	public dfTweenVector2 tween_in;
	
	public dfTweenVector2 tween_out;
	
	public AudioSource clip;

	private bool isOutOfControl;
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}


	public void OnMouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
			
		isMouseDown = true;
		isOutOfControl = false;
		// Both flags are set before this guard, so a press during a running animation still feeds
		// the coroutine chain already running, but no new chain starts.
		if (tween_in.IsPlaying || tween_out.IsPlaying) {
			return;
		}
		tween_in.Play ();
		StartCoroutine (tweenInListener ());
		_this = control;
		com.dalnero.fishandblock.multi_touch_manager.Instance.add (_this);
	}

	private dfControl _this;
	public void OnMouseMove (dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The flag is set only while pressed and only when isOutOfControl2 returns false;
		// OnMouseDown clears it again.
		if (isMouseDown && !com.dalnero.fishandblock.Utils.isOutOfControl2 (control, mouseEvent)) {
			isOutOfControl = true;
		}
	}

	public void OnMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = false;
	}

	private IEnumerator tweenInListener ()
	{
		while (true) {
			if (tween_in.IsPlaying) {
				yield return null;
			} else {
				StopCoroutine ("tweenInListener");
				
				// If the finger lifted before tween_in finished, the release animation plays at
				// once; otherwise isMouseDownListener waits for release or slide-off.
				if (!isMouseDown) {
					tween_out.Play ();
					StartCoroutine (tweenOutListener ());
				} else {
					StartCoroutine (isMouseDownListener ());
				}
				break;
			}
		}
	}

	private IEnumerator tweenOutListener ()
	{
		while (true) {
			if (tween_out.IsPlaying) {
				yield return null;
			} else {
				StopCoroutine ("tweenOutListener");
				
				doClick ();
				break;
			}
		}
	}

	private IEnumerator isMouseDownListener ()
	{
		while (true) {
			if (!isMouseDown) {
				StopCoroutine ("isMouseDownListener");
				
				tween_out.Play ();
				StartCoroutine (tweenOutListener ());
				break;
			} else {
				// On slide-off, tween_out plays and the control is removed, but tweenOutListener
				// never starts, so doClick does not run.
				if (isOutOfControl) {
					tween_out.Play ();
					com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this);
					StopCoroutine ("isMouseDownListener");
					
					break;
				} else {
					yield return null;
				}
			}
		}
	}


	private void doClick ()
	{
	// Any positive result from remove ends the click here, with no sound and no navigation.
	if(com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this)>0) return ;

		if (GameConfig.IsCanPlaySound) {			
			clip.Play ();
		}
		main.backToStart ();
	}
}
