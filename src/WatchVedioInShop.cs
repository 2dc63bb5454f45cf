/*
 * Starts a rewarded ad from a shop button and, once ads can no longer play, swaps the button for a
 * free label. Two routes reach doClick. OnClick plays the tween group and coroutineListener waits
 * for it to stop, and the press chain of tween_in, tween_out and the polling listeners runs it
 * when the press is released without being flagged outside. doClick passes adCallback to
 * MyADControl.share().playAD.
 */
using UnityEngine;
using com.dalnero.fishandblock;

public class WatchVedioInShop : MonoBehaviour
{
    public dfTweenGroup tween;
    public dfButton watch;
    public dfLabel free;

    private bool isMouseDown = false; // 是否鼠标按住事件被触发。
    public dfTweenVector2 tween_in, tween_out;
    public AudioSource clip;
    private bool isOutOfControl = false; // 鼠标已经有离开当前按钮的行为
    private dfControl _this; // 赋值当前按钮对象。
    // Use this for initialization
	void Start ()
	{
	    // Unassigned fields fall back to components on this GameObject.
	    if(tween == null)
        {
            tween = GetComponent<dfTweenGroup>();
        }
	    if(free == null)
        {
            free = GetComponent<dfLabel>();
        }
	    if(watch == null)
        {
            watch = GetComponent<dfButton>();
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Clicks are ignored while the group is still playing, so one click starts one listener.
        if (tween.IsPlaying) return;
        tween.Play();
        StartCoroutine(coroutineListener());
    }

    private System.Collections.IEnumerator coroutineListener()
    {
        while(true)
        {
            // Polls once per frame until the group stops, then runs doClick once.
            if (tween.IsPlaying)
            {
                yield return null;
            }
            else
            {
                StopCoroutine("coroutineListener");
                doClick();
                break;
            }
        }
    }
    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true; // 鼠标已经按下去了，开始监听 是否已经离开控件了
        isOutOfControl = false;// 第一次按下鼠标，出发控件为离开
        // Flags are reset before this check, so listeners already polling see the new press.
        if (tween_in.IsPlaying || tween_out.IsPlaying) return;
        tween_in.Play();
        StartCoroutine(tweenInListener());
        multi_touch_manager.Instance.add(_this = control);
    } // OnMouseDown

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = false;
    } // OnMouseUp

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Set when Utils.isOutOfControl returns false; only the next OnMouseDown clears it.
        if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent)) // 如果鼠标未松开，并且已经离开了控件了，则设置 isOutOfControl=true，用于做判定。
        {
            isOutOfControl = true; 
        }
    } // OnMouseMove

    private System.Collections.IEnumerator tweenInListener()
    {
        while (true)
        {
            if (tween_in.IsPlaying) yield return null;
            else
            {
                StopCoroutine("tweenInListener");
                if (isMouseDown == false) // 动画结束后， 如果鼠标不处于点击状态，则点击事件完成。
                {
                    tween_out.Play();
                    StartCoroutine(tweenOutListener());
                }
                else
                {
                    StartCoroutine(isMouseDownListener()); // 如果没有松手，那么一段时间后手指移开按钮，动画才结束。
                }
                break;
            }
        }
    } // TweenInListener

    private System.Collections.IEnumerator tweenOutListener()
    {
        while (true)
        {
            if (tween_out.IsPlaying) yield return null;
            else
            {
                StopCoroutine("tweenOutListener");
                doClick();
                break;
            }
        }
    } // TweenOutListener

    private System.Collections.IEnumerator isMouseDownListener()
    {
        while (true)
        {
            if (isMouseDown)
            {
                if (isOutOfControl) // 如果鼠标未松开，并且离开了按钮控件，则动画执行按钮松开的效果。
                {
                    // No listener follows tween_out here, so doClick is not reached on this path.
                    tween_out.Play();
                    multi_touch_manager.Instance.remove(_this);
                    StopCoroutine("isMouseDownListener");
                    break;
                }
                else yield return null; // 如果鼠标未松开，并且没有离开控件，则等待。
            }
            else
            {
                StopCoroutine("isMouseDownListener"); // 如果鼠标已经松开，则播放放大动画并完成点击
                tween_out.Play();
                StartCoroutine(tweenOutListener());
                break;
            }
        }
    }

    private void doClick()
    {
        // A count above zero from remove stops the tap before the sound or ad.
        if (multi_touch_manager.Instance.remove(_this) > 0) return;
        if (GameConfig.IsCanPlaySound) clip.Play();
        MyADControl.share().playAD(adCallback);
    }

    /// <summary>
    /// The result type is not read, so the button state depends only on whether another ad can
    /// play.
    /// </summary>
    public void adCallback(MyADControl.ADCallbackType _type)
    {
        // When no more ads can play, the free label is shown and the watch button hidden;
        // otherwise both stay as they are.
        if (!MyADControl.share().isCanPlayAD())
        {
            free.Show();
            watch.Hide();
        }
    }
}
