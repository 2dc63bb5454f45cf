/*
 * Runs a press animation on a dfControl button and fires its action only after the shrink and grow
 * tweens finish. OnMouseDown starts the shrink tween, registers the control with
 * multi_touch_manager and starts tweenInListener. When the shrink ends, a released button grows
 * and then clicks through tweenOutListener. A held button is watched by isMouseDownListener, which
 * either cancels on isOutOfControl or grows and clicks on release. doClick picks the action from
 * the name of the button's great-grandparent panel.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;


public class ClickValideButton : MonoBehaviour
{
    public	AudioClip	acp;

    private bool				isMouseDown;

    public dfTweenVector2	tween_sizeBigger;
    public dfTweenVector2	tween_sizeSmaller;

    private bool				isOutOfControl;

    public dfPanel toBeClosed;
    private dfControl _this;

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown		= true;
        isOutOfControl	= false;

        // A press during either tween only resets the flags; no new cycle starts and the control
        // is not registered again.
        if (tween_sizeSmaller.IsPlaying || tween_sizeBigger.IsPlaying)
        {
            return;
        }

        tween_sizeSmaller.Play();
        StartCoroutine(tweenInListener());

        // The control is kept in _this so later remove calls refer to the same registration.
        multi_touch_manager.Instance.add(_this = control);
    }

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown		= false;
    }

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The flag is set while held and Utils.isOutOfControl returns false for this pointer
        // event; isMouseDownListener then cancels the press.
        if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent))
        {
            isOutOfControl	= true;
        }
    }

    private IEnumerator tweenInListener()
    {
        while (true)
        {
            if (tween_sizeSmaller.IsPlaying)
            {
                yield return null;
            }
            else
            {
                StopCoroutine("tweenInListener");

                // The mouse state at the end of the shrink decides the path: already released goes
                // straight to grow-then-click, still held goes to polling.
                if (!isMouseDown)
                {
                    tween_sizeBigger.Play();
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

    private IEnumerator tweenOutListener()
    {
        while (true)
        {
            if (tween_sizeBigger.IsPlaying)
            {
                yield return null;
            }
            else
            {
                StopCoroutine("tweenOutListener");

                doClick();

                break;
            }
        }
    }

    private IEnumerator isMouseDownListener()
    {
        while (true)
        {
            if (isMouseDown)
            {
                // Cancelled press: the button grows back and is unregistered here, so doClick is
                // never reached on this path.
                if (isOutOfControl)
                {
                    tween_sizeBigger.Play();
                    multi_touch_manager.Instance.remove(_this);

                    StopCoroutine("isMouseDownListener");

                    break;
                }

                yield return null;
            }
            else // 单次点击，只改变一下size
            {
                StopCoroutine("isMouseDownListener");

                tween_sizeBigger.Play();
                StartCoroutine(tweenOutListener());

                break;
            }
        }
    }

    private void doClick()
    {
        // remove returns a count; above zero the click is dropped with no sound and no action.
        if (multi_touch_manager.Instance.remove(_this) > 0) return;

        if (GameConfig.IsCanPlaySound)
        {
            audio.PlayOneShot(acp);
        }

        // The panel three levels up decides the action; a name matching none of the three only
        // plays the sound.
        if (transform.parent.parent.parent.name == "pnIfQuit")
        {
            quitGame();
        }

        if (transform.parent.parent.parent.name == "pnIfNeedUpdate"
            || transform.parent.parent.parent.name == "pnIfForceUpdate")
        {
            downloadAdvancedVersion();
        }
    }

    private void quitGame()
    {
        Application.Quit();
    }

    private void downloadAdvancedVersion()
    {
        string url			= GameConfigInfo.ConfigDownloadGameURL;

        // The URL opens only when non-empty, while the panel below is hidden either way.
        if (!string.IsNullOrEmpty(url) && url.Length > 0)
        {
            Application.OpenURL(url);
        }

        if (toBeClosed != null)
        {
            toBeClosed.Hide();
        }
    }
}
