/*
 * Plays a press animation on a button and, once a tap completes, plays the moveLeft tween on the
 * drawer. OnMouseDown starts tween_in and registers the control with multi_touch_manager. Polling
 * coroutines then run tween_out and click when the press is released, or only tween_out and
 * unregistering when OnMouseMove has flagged the pointer. isMouseDown and isOutOfControl are the
 * state shared between the handlers and the coroutines.
 */
using UnityEngine;
using com.dalnero.fishandblock;

public class MoveToLeft : MonoBehaviour
{
	// Use this for initialization
    public dfPanel drawerPanel;
    public dfTweenVector3 moveLeft;
    

    private bool isMouseDown = false;
    public dfTweenVector2 tween_in, tween_out;
    public AudioSource clip;
    private bool isOutOfControl = false;
    private dfControl _this;
	void Start ()
	{
	    if(drawerPanel == null)
        {
            drawerPanel = GetComponent<dfPanel>();
        }
	    if(moveLeft == null)
        {
            moveLeft = GetComponent<dfTweenVector3>();
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
    }

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true;
        isOutOfControl = false;
        // A press is ignored while either press tween or the moveLeft movement is still playing,
        // so a new tap cannot restart the drawer move midway.
        if (tween_in.IsPlaying || tween_out.IsPlaying || moveLeft.IsPlaying) return;
        tween_in.Play();
        StartCoroutine(tweenInListener());
        multi_touch_manager.Instance.add(_this = control);
    }

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = false;
    }

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // isOutOfControl is set when Utils.isOutOfControl returns false and is cleared only by the
        // next OnMouseDown.
        if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent)) 
        {
            isOutOfControl = true; 
        }
    }

    private System.Collections.IEnumerator tweenInListener()
    {
        while (true)
        {
            if (tween_in.IsPlaying) yield return null; 
            else
            {
                StopCoroutine("tweenInListener");
                if (isMouseDown == false)
                {
                    tween_out.Play();
                    StartCoroutine(tweenOutListener());
                }
                else
                {
                    // While the press is still held, control passes to isMouseDownListener, which
                    // decides between completing and cancelling the tap.
                    StartCoroutine(isMouseDownListener()); 
                }
                break;
            }
        }
    }

    // 监听 放大动画
    private System.Collections.IEnumerator tweenOutListener()
    {
        while (true)
        {
            if (tween_out.IsPlaying) yield return null; 
            else
            {
                StopCoroutine("tweenOutListener");
                click();
                break;
            }
        }
    }

    
    private System.Collections.IEnumerator isMouseDownListener()
    {
        while (true)
        {

            if (isMouseDown)
            {
                if (isOutOfControl) 
                {
                    tween_out.Play();
                    multi_touch_manager.Instance.remove(_this);
                    StopCoroutine("isMouseDownListener");
                    break;
                }
                else yield return null; 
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

    private void click()
    {
        // A count above zero from remove cancels the action, so no sound or movement plays.
        if (multi_touch_manager.Instance.remove(_this) > 0) return;
        clip.Play();
        moveLeft.Play();
    }
}
