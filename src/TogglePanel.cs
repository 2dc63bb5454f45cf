/*
 * Animates a button on press and, when the press completes, shows or hides a panel together with
 * its mask. A press starts tween_in and registers the control with the shared multi_touch_manager.
 * Coroutines then wait for tween_in, check whether the finger is still down or has slid off, and
 * play tween_out. doClick runs only for a completed release. It removes the control again and acts
 * only when no other press is still registered, so of two buttons held at once only the last to
 * finish fires.
 */
using UnityEngine;
using System.Collections;

public class TogglePanel : MonoBehaviour
{
	public dfPanel toggled;
	public dfPanel mask;
	private bool isMouseDown = false;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip;
	private bool isOutOfControl = false;
	private dfControl _this;

	void Start ()
	{
		// Panels that are not assigned fall back to this object's own dfPanel.
		if (toggled == null) {
			toggled = GetComponent<dfPanel> ();
		}
		if (mask == null) {
			mask = GetComponent<dfPanel> ();
		}
	}
	
	void Update ()
	{

	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		return;
		
	}

	public void OnMouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		isOutOfControl = false;
		// A press during either tween still sets both flags, but it starts no cycle and registers
		// nothing.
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
		// Utils.isOutOfControl returns true when the pointer lies inside the bounds, so the flag
		// is set once the pointer leaves them.
		if (isMouseDown && !com.dalnero.fishandblock.Utils.isOutOfControl(control, mouseEvent)) {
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
		if (com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this) > 0) {
			return;
		}
		if (GameConfig.IsCanPlaySound) {
			clip.Play();
		}
		
		if (toggled.IsVisible) {
			mask.Hide ();
			mask.SendToBack ();
			toggled.Hide ();
			toggled.SendToBack ();
		} else {
			mask.BringToFront ();
			mask.Show ();
			toggled.BringToFront ();
			toggled.Show ();
		}
	}
}
