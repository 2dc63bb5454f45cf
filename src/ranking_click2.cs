/*
 * Runs a ranking button: after its press animation it opens either the ranking list or the
 * name-entry panel. An accepted press plays tween_in, submits the device id, typed name and high
 * score through Utils, and registers the control with the multi-touch manager. Three coroutines
 * then poll once per frame, chaining the end of tween_in, the wait for release and the end of
 * tween_out before open runs. The mouse handlers write isMouseDown, isOutOfControl and _this, and
 * the coroutines read them to decide whether the click completes.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class ranking_click2 : MonoBehaviour
{
	public dfPanel naming;
	public dfPanel ranking;
	public dfTextbox playerName;
	public dfScrollPanel spanel;
	public dfPanel oddPanel, evenPanel;
	/// <summary>
	/// Set on press and cleared on release; the coroutines read it to choose between finishing the
	/// click at once and waiting for release.
	/// </summary>
	private bool isMouseDown;
	public dfTweenVector2 tween_in;
    public dfTweenVector2 tween_out;
    /// <summary>
    /// Cleared on every press and set by OnMouseMove; while the press is still held, a true value
    /// cancels the click in isMouseDownListener.
    /// </summary>
    private bool isOutOfControl;
    public AudioSource clip;
    private dfControl _this;
	
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = true;
        isOutOfControl = false;
		// A press during either tween only updates the two flags and returns, so the score is not
		// submitted again and no new coroutine chain starts.
		if (tween_in.IsPlaying || tween_out.IsPlaying)
		{
			return;
		}
		tween_in.Play();
        // The score goes out as soon as the press is accepted, before the animation ends and even
        // if the click is later cancelled.
        Utils.submit(Utils.getDeviceId(), playerName.Text, GameConfig.getHighScore().ToString());
        StartCoroutine(tweenInListener());
        _this = control;
        multi_touch_manager.Instance.add(_this);
	}

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
		isMouseDown = false;
    }

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The flag is raised when Utils.isOutOfControl2 returns false for a move made while the
        // press is held.
        if (isMouseDown && !Utils.isOutOfControl2(control, mouseEvent)) {
            isOutOfControl = true;
        }
    }

    private IEnumerator tweenInListener() {
        while (true) {
            if (!tween_in.IsPlaying)
            {
                StopCoroutine("tweenInListener");
                // If the release came during tween_in, the click goes straight on to tween_out;
                // otherwise it waits for the release or a cancel.
                if (!isMouseDown)
                {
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
                open();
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
            if (isMouseDown)
            {
                // Cancel path: the button animates back and leaves the manager, but
                // tweenOutListener is never started, so open does not run.
                if (isOutOfControl) {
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

    private void open() {
        // open goes on only when remove returns zero or less; a positive count stops it before the
        // sound and the panels.
        if (multi_touch_manager.Instance.remove(_this) > 0) {
            return;
        }
        if (GameConfig.IsCanPlaySound) {
            clip.Play();
        }

        // A stored player_name key selects the ranking view and loads this device's ranking into
        // spanel, passing oddPanel and evenPanel along; without the key the name-entry panel is
        // shown instead.
        if (PlayerPrefs.HasKey("player_name"))
        {
            ranking.BringToFront();
            ranking.Show();
            Utils.getRanking(Utils.getDeviceId(), spanel, oddPanel, evenPanel);
        }
        else
        {
            naming.BringToFront();
            naming.Show();
        }
    }
}
