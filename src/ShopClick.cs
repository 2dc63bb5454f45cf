/*
 * Opens the shop with its coin counts and skill panel filled, after either the group tween from
 * OnClick or the button's press animation. OnClick plays the group, and castWhenTweenOver polls it
 * and calls open when it stops. OnMouseDown plays tween_in, and the polling listeners end in open
 * on release, or in tween_out and unregistering when the pointer was flagged outside. isMouseDown,
 * isOutOfControl and _this are shared between the handlers and the coroutines.
 */
using UnityEngine;
using com.dalnero.fishandblock;

public class ShopClick : MonoBehaviour
{

    public dfTweenGroup tween; // 这个是整个动画组，监听的是整个动画。
    public dfPanel shop, mask, skillPanel; // 商店，遮罩层
    public dfLabel coin,coin2; // 金币文本

    private bool isMouseDown = false; // 是否鼠标按住事件被触发。
    public dfTweenVector2 tween_in, tween_out;
    public AudioSource clip;
    private bool isOutOfControl = false; // 鼠标已经有离开当前按钮的行为
    private dfControl _this; // 赋值当前按钮对象。
    // Use this for initialization
	void Start ()
	{
	    // Unassigned fields fall back to components on this GameObject, so any of shop, mask and
	    // skillPanel left unassigned share one dfPanel, and coin and coin2 one dfLabel.
	    if(tween == null)
        {
            tween = GetComponent<dfTweenGroup>();
        }
	    if(shop == null)
        {
            shop = GetComponent<dfPanel>();
        }
	    if(mask == null)
        {
            mask = GetComponent<dfPanel>();
        }
	    if(skillPanel == null)
        {
            skillPanel = GetComponent<dfPanel>();
        }
	    if(coin == null)
        {
            coin = GetComponent<dfLabel>();
        }
	    if(coin2 == null)
        {
            coin2 = GetComponent<dfLabel>();
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // A click during the group tween is ignored, so a click mid-tween starts no second
        // listener.
        if (tween.IsPlaying) return;
        tween.Play();
        StartCoroutine(castWhenTweenOver());
        
        // The skill panel is filled at click time and again in open after the tween.
        Utils.fillSkillPanel(shop);
    }

    public System.Collections.IEnumerator castWhenTweenOver()
    {
        while (true)
        {
            if (tween.IsPlaying == true)
            {
                yield return null;
            }
            else
            {
                StopCoroutine("castWhenTweenOver");

                open();
                break;
            }
        }
    }

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true; // 鼠标已经按下去了，开始监听 是否已经离开控件了
        isOutOfControl = false;// 第一次按下鼠标，出发控件为离开
        // The flags are set before this check, so listeners still polling from an earlier press
        // see this press.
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
        // Sets the flag when Utils.isOutOfControl returns false; it is cleared only by the next
        // OnMouseDown.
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
	            open();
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
                    // On this path tween_out has no listener, so open does not run.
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

    private void open()
    {
        // A count above zero from remove ends open here, with no sound, refill or display.
        if (multi_touch_manager.Instance.remove(_this) > 0) return;
        if (GameConfig.IsCanPlaySound) clip.Play();

        Utils.fillSkillPanel(shop);

        // 设置金币
        coin.Text = ShopControl.getGameGold().ToString();
        // Both labels show the same gold value, read from ShopControl separately for each.
        coin2.Text = ShopControl.getGameGold().ToString();

        // The mask goes forward first, then the shop, leaving the shop on top.
        mask.BringToFront();
        mask.Show();
        shop.BringToFront();
        shop.Show();
    }
}
