/*
 * Handles the same press-and-release button cycle as the start-screen button, but a completed
 * click brings the confirm panel to the front and shows it. A press plays tween_in, and coroutines
 * then poll each frame: until tween_in ends, until release or slide-off, and until tween_out ends.
 * The mouse handlers only set isMouseDown and isOutOfControl, and the coroutines read those flags.
 */
using UnityEngine;
using System.Collections;

public class quit_game_click2 : MonoBehaviour
{
	public dfPanel confirm;
	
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
		// Flags are updated before this guard, so a second press during an animation changes the
		// state the running chain sees without starting another chain.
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
		// The flag is set only while pressed and only when isOutOfControl2 returns false for this
		// event.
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
				// Sliding off plays tween_out and removes the control without starting
				// tweenOutListener, so the panel is never shown.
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
	// A positive return from remove cancels the click before the sound and the panel.
	if(com.dalnero.fishandblock.multi_touch_manager.Instance.remove (_this)>0) return ;

		if (GameConfig.IsCanPlaySound) {			
			clip.Play ();
		}
		// Brought to the front before Show so the confirm panel draws above other controls.
		confirm.BringToFront ();
		confirm.Show ();
	}
}
