/*
 * Confirms a restart after a button press animation, with no multi-touch tracking and no drag
 * cancel. The press plays tween_in. On release the click sound plays from main.clip at the moment
 * tween_out starts. Once tween_out ends, doClick plays the hide tween group, hides confirm and
 * calls main.settingRestart.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class restart_confirm_click2 : MonoBehaviour {
	public dfTweenVector2 smaller;
	public dfTweenGroup hide;
	public dfPanel confirm;
	public dfPanel setting;
	public Main main;
	private bool isMouseDown;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		// A press during either tween only records isMouseDown and returns, leaving the running
		// chain to read it.
		if (tween_in.IsPlaying || tween_out.IsPlaying)
		{
			return;
		}
		tween_in.Play();
		StartCoroutine(tweenInListener());
	}
	
	public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = false;
	}
	
	private IEnumerator tweenInListener() {
		while (true) {
			if (!tween_in.IsPlaying)
			{
				StopCoroutine("tweenInListener");
				if (!isMouseDown)
				{
					// The sound plays at release time, as tween_out starts, not when the action
					// runs.
					if (GameConfig.IsCanPlaySound) main.clip.Play();
					tween_out.Play();
					StartCoroutine(tweenOutListener());
				}
				else {
					StartCoroutine(isMouseDownListener());
				}
				break;
			}
			else
			{
				yield return null;
			}
		}
		
	}
	
	private IEnumerator tweenOutListener() {
		while (true) {
			if (!tween_out.IsPlaying)
			{
				StopCoroutine("tweenOutListener");
				doClick();
				break;
			}
			else
			{
				yield return null;
			}
		}
		
	}
	
	private IEnumerator isMouseDownListener() {
		while (true) {
			// There is no cancel path: a held press is checked every frame until it is released.
			if (isMouseDown)
			{
				yield return null;
			}
			else
			{
				StopCoroutine("isMouseDownListener");
				if (GameConfig.IsCanPlaySound) main.clip.Play();
				tween_out.Play();
				StartCoroutine(tweenOutListener());
				break;
			}
		}
		
	}
	
	private void doClick() {
		// hide is started and not waited on before confirm is hidden and settingRestart runs.
		hide.Play();
		confirm.Hide();
		main.settingRestart();
	}
}
