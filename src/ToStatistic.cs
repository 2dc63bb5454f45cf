/*
 * Plays a press animation on a control and runs the click effect only once the animation finishes.
 * A press plays tween_in and registers the control with multi_touch_manager. Coroutines then poll
 * each frame until the current tween stops. If the button is already released, tween_out plays and
 * then doClick runs. If it is still held, a move that sets isOutOfControl plays tween_out and
 * unregisters the control with no click.
 */
using com.dalnero.fishandblock;
using System.Collections;
using UnityEngine;

public class ToStatistic : MonoBehaviour
{
	public dfTweenGroup rebirthToStatistic;
	private bool isMouseDown;
	
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip;
	private bool isOutOfControl;
	private dfControl _this;
	
	private void Start ()
	{
		if(rebirthToStatistic == null)
		{
			rebirthToStatistic = GetComponent<dfTweenGroup>();
		}
		if(tween_in == null)
		{
			tween_in = GetComponent<dfTweenVector2>();
		}
		if(tween_out == null)
		{
			tween_out = GetComponent<dfTweenVector2>();
		}
	}
	
	private void Update ()
	{
	}
	
	public void OnMouseDown( dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		isOutOfControl = false;
		if(tween_in == null || tween_out == null)
		{
			return;
		}
		// Presses that arrive while either tween is running are ignored, so one animation cycle
		// cannot overlap another.
		if(tween_in.IsPlaying || tween_out.IsPlaying)
		{
			return;
		}
		tween_in.Play();
		StartCoroutine(tweenInListener());

		
		multi_touch_manager.Instance.add(_this = control);
	}

	public void OnMouseUp( dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = false;
	}
	
	public void OnMouseMove( dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The flag is set when isOutOfControl2 returns false during a hold, and it stays set until
		// the next press clears it.
		if(isMouseDown && !Utils.isOutOfControl2(control,mouseEvent))
		{
			isOutOfControl = true;
		}
	}
	
	IEnumerator tweenInListener()
	{
		while (true)
		{
			if (tween_in.IsPlaying)
				yield return null;
			else
			{
				StopCoroutine("tweenInListener");
				if(!isMouseDown)
				{
					tween_out.Play();
					StartCoroutine(tweenOutListener());	
				}
				else
				{
					StartCoroutine(isMouseDownListener());	
				}
				break;
			}
		}
	}
	
	IEnumerator tweenOutListener()
	{
		while (true)
		{
			if (tween_out.IsPlaying)
				yield return null;
			else
			{
				StopCoroutine("tweenOutListener");
				doClick();
				break;
			}
		}
	}
	
	
	IEnumerator isMouseDownListener()
	{
		while(true)
		{
			if(isMouseDown)
			{
				if(isOutOfControl)
				{
					tween_out.Play();
					multi_touch_manager.Instance.remove(_this);
					StopCoroutine("isMouseDownListener");
					break;
				}
				yield return null;
			}
			else
			{
				StopCoroutine("isMouseDownListener");
				tween_out.Play();
				StartCoroutine(tweenOutListener());
				break;
			}
		}
	}
	
	void doClick()
	{
		// The sound and tween group are skipped whenever remove returns a count above zero.
		if(multi_touch_manager.Instance.remove(_this) > 0)
		{
			return;
		}
		clip.Play();
		if(!rebirthToStatistic.IsPlaying)
		{
			rebirthToStatistic.Play();
		}
	}
}
