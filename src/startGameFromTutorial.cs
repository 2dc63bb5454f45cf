/*
 * Leaves the tutorial and readies the game timer when its button is pressed and released. The
 * press plays tween_in, and coroutines poll each frame until tween_in has ended and the press has
 * been released. They then play the sound and tween_out, and once tween_out ends doClick resets
 * nextStep's count, hides the tutorial panel, sends it to the back and calls timer.ready. There is
 * no multi-touch registration and no drag cancel.
 */
using UnityEngine;
using System.Collections;

public class startGameFromTutorial : MonoBehaviour {
    public dfPanel tutorial;
	public StartTimer timer;
    public nextStep nextStep;
	private bool isMouseDown;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip;
	
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
		// A press during either tween only sets isMouseDown and returns.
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
                    // The sound plays on release as tween_out starts, not when doClick runs.
                    if (GameConfig.IsCanPlaySound) {
						clip.Play();
					}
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

    private IEnumerator isMouseDownListener()
    {
		while (true) {
            // A held press is checked every frame with no cancel path; only the release moves on.
            if (isMouseDown)
            {
                yield return null;
			}
            else
            {
				StopCoroutine("isMouseDownListener");
                if (GameConfig.IsCanPlaySound) {
                    clip.Play();
                }
                tween_out.Play();
                StartCoroutine(tweenOutListener());
                break;
			}
		}
        
	}
	
	private void doClick() {
		// nextStep's count is reset first, then the panel is hidden and sent behind the others
		// before the timer is readied.
		nextStep.resetCountValue();
        tutorial.Hide();
        tutorial.SendToBack();
        timer.ready();
	}
}
