/*
 * Closes a panel through the same animated press cycle as the other buttons. tween_in plays on
 * press and tween_out on release, and the action runs only after tween_out finishes and no other
 * press is still registered. Sliding off the button while it is held plays tween_out and drops the
 * press without acting. The hit test uses Utils.isOutOfControl2.
 */
using UnityEngine;
using System.Collections;

public class close_click : MonoBehaviour
{
	public Main main;
	public ActiveTutorial activeTutorial;
	private bool isMouseDown = false;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	private bool isOutOfControl = false;
	public dfPanel toBeClosed;
	private dfControl _this;

	public void OnMouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		isOutOfControl = false;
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
		// A nonzero count means another button is still held, so this press is dropped.
		if (com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this) > 0) {
			return;
		}
		if (GameConfig.IsCanPlaySound) {
			main.clip.Play ();
		}
		
		// When leaving a tutorial battle, this flags the quit and disables bc2d if showCourse is
		// 0. It also sets Time.timeScale back to 1 so game time runs again.
		if (activeTutorial != null) {
			activeTutorial.isQuitBattle = true;
			if (activeTutorial.showCourse == 0) {
				activeTutorial.bc2d.enabled = false;
			}
			Time.timeScale = 1f;
		}
		
		toBeClosed.Hide ();
	}
}
