/*
 * Returns to the start screen through the same animated press cycle. main.backToStart is called
 * only after tween_out finishes, and only if no other button press is still registered.
 */
using UnityEngine;
using System.Collections;

public class quit_confirm_click : MonoBehaviour
{
	public dfTweenVector2 smaller;
	public Main main;
	private bool isMouseDown = false;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	private bool isOutOfControl = false;
	private dfControl _this;

	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	public void OnMouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		isOutOfControl = false;
		// A press during a tween resets the flags, but it starts no new cycle and does not
		// register the control.
		if (tween_in.IsPlaying || tween_out.IsPlaying) {
			return;
		}
		tween_in.Play ();
		StartCoroutine (tweenInListener());
		
		_this = control;
		com.dalnero.fishandblock.multi_touch_manager.Instance.add (_this);
	}
	
	public void OnMouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = false;
	}
	
	public void OnMouseMove (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if (isMouseDown && !com.dalnero.fishandblock.Utils.isOutOfControl2(control, mouseEvent)) {
			isOutOfControl = true;
		}
	}
	
	
	/// <summary>
	/// Waits for tween_in to finish. A release during it goes straight to tween_out and the click;
	/// otherwise the hold is watched frame by frame.
	/// </summary>
	IEnumerator tweenInListener ()
	{
		while (true) {
			if (tween_in.IsPlaying) {
				yield return null;
			} else {
				StopCoroutine ("tweenInListener");
				if (!isMouseDown) {
					tween_out.Play ();
					StartCoroutine (tweenOutListener());
				} else {
					StartCoroutine (isMouseDownListener());
				}
				break;
			}
		}
	}
	
	IEnumerator tweenOutListener ()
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
	
	IEnumerator isMouseDownListener ()
	{
		while (true) {
			if (isMouseDown) {
				if (isOutOfControl) {
					tween_out.Play ();
					
					com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this);
					StopCoroutine ("isMouseDownListener");
					break;
				}
				yield return null;
			} else {
				StopCoroutine ("isMouseDownListener");
				tween_out.Play ();
				StartCoroutine (tweenOutListener());
				break;
			}
		}
	}
	
	void doClick ()
	{
		// Example: with this button and another held, the first to finish sees a count of 1 and
		// returns. The last to finish sees 0 and acts.
		if (com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this) > 0) {
			return;
		}
		
		if (GameConfig.IsCanPlaySound) {
			main.clip.Play ();
		}
		
		main.backToStart ();
	}
}
