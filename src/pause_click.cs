/*
 * Opens the pause panel through the animated press cycle. tween_in plays on press; after release,
 * tween_out plays and doClick runs once it finishes. A pointer leaving the button while it is held
 * cancels the press. Another button still registered in multi_touch_manager also makes doClick
 * return without acting.
 */
using UnityEngine;
using System.Collections;

public class pause_click : MonoBehaviour
{

	private bool isMouseDown = false;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip;
	public Main main;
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
		// isOutOfControl2 is true while the pointer is inside the bounds, so the flag is set once
		// the pointer leaves them.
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
	
	
	/// <summary>
	/// Polls each frame while the button is held. Leaving the button ends the press without a
	/// click, and releasing it plays tween_out and waits for the click.
	/// </summary>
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
		if (com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this) > 0) {
			return;
		}
		
		if (GameConfig.IsCanPlaySound) {
			clip.Play ();
		}
		
		main.showPausePanel2 ();
	}
}
