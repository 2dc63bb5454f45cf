/*
 * Shows the seven-day login reward panel after an animation and sets each day button's sprite from
 * the login count. OnClick plays the whole tween group, and castWhenTweenOver calls open when it
 * ends. A press instead runs one of two animation chains chosen by the pressed button's sprite,
 * and both end in open on release. open refreshes the day sprites and brings the mask and reward
 * panels to the front. isMouseDown, isOutOfControl and _this are shared by the mouse handlers and
 * the polling coroutines.
 */
using System;
using UnityEngine;
using com.dalnero.fishandblock;

public class RewardClick : MonoBehaviour
{

    public dfTweenGroup tween; // 这个是整个动画组，监听的是整个动画。
    public dfPanel reward, mask; // 7日奖励，遮罩层
    public dfButton reward1,
	                reward2,
	                reward3,
	                reward4,
	                reward5,
	                reward6,
	                reward7; //7天的按钮图标，两个状态：关闭、打开的
    /// <summary>
    /// Holds the day buttons in order, so index 0 is reward1 and index 6 is reward7; the list is
    /// filled once in Start.
    /// </summary>
    private System.Collections.IList rewards;
    private int status = 0; // 状态

    public dfTweenVector2 heartBeat;
    public dfTweenVector2 maximum;
    private bool isMouseDown = false;// 是否鼠标按住事件被触发。
    public dfTweenVector2 tween_in, tween_out;
    public AudioSource clip;
    private bool isOutOfControl = false;
    // 鼠标已经有离开当前按钮的行为
    private dfControl _this;//赋值当前按钮对象。
    // Use this for initialization
	void Start ()
	{
	    // rewards is created here, so OnClick or open running before Start would meet a null list.
	    rewards = new System.Collections.ArrayList();
	    if(tween == null)
        {
            tween = GetComponent<dfTweenGroup>();
        }
	    if(reward == null)
        {
            reward = GetComponent<dfPanel>();
        }
        if (mask == null)
        {
            mask = GetComponent<dfPanel>();
        }
        // Every unassigned day button falls back to the same dfButton on this GameObject, which
        // then appears in rewards more than once.
        if (reward1 == null)
        {
            reward1 = GetComponent<dfButton>();
        }
        if (reward2 == null)
        {
            reward2 = GetComponent<dfButton>();
        }
        if (reward3 == null)
        {
            reward3 = GetComponent<dfButton>();
        }
        if (reward4 == null)
        {
            reward4 = GetComponent<dfButton>();
        }
        if (reward5 == null)
        {
            reward5 = GetComponent<dfButton>();
        }
        if (reward6 == null)
        {
            reward6 = GetComponent<dfButton>();
        }
        if (reward7 == null)
        {
            reward7 = GetComponent<dfButton>();
        }
        rewards.Add(reward1);
        rewards.Add(reward2);
        rewards.Add(reward3);
        rewards.Add(reward4);
        rewards.Add(reward5);
        rewards.Add(reward6);
        rewards.Add(reward7);
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
    
    // 处理当前控件的点击操作。
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // 等待动画处理完成才能开始弹出奖励界面。
        if (tween.IsPlaying) return;
        // The group plays before the sprites are set, and castWhenTweenOver polls it and calls
        // open when it stops.
        tween.Play();
        StartCoroutine(castWhenTweenOver());

        // 根据登录的天数修改按钮的状态，只有当天的按钮才能点击，其他的按钮是关闭灰色状态。
        int loginDay = MyContinuousLoginControl.getTodayLoginCount();
        // Every day before today gets the closed sprite and today's button gets the active one.
        // For example, a loginDay of 2 sets rewards[0] and rewards[1] to button_dayprice_2 and
        // then decides rewards[2]. loginDay must stay within 0 to 6 or the index throws, and a
        // negative value skips the loop.
        for (int i = 0; i <= loginDay; i++)
        {
            if (i == loginDay)
            {
                dfButton button = (dfButton)rewards[i];
                if (!MyContinuousLoginControl.isCanPrizeReward())
                {
                    button.BackgroundSprite = "button_dayprice_2";
                    // Today is the last iteration, so this return skips only the active sprite and
                    // tween below.
                    return;
                }
                button.BackgroundSprite = "button_dayprice_1";
                dfTweenVector2 tmp = button.GetComponent<dfTweenVector2>();
                tmp.Play();
            }
            else
            {
                ((dfButton)rewards[i]).BackgroundSprite = "button_dayprice_2";
            }
        }
    }


    public System.Collections.IEnumerator castWhenTweenOver()
    {
        while(true)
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
        isMouseDown = true;// 鼠标已经按下去了，开始监听 是否已经离开控件了
        isOutOfControl = false;// 第一次按下鼠标，出发控件为离开
        if (tween_in.IsPlaying || tween_out.IsPlaying) return;

        // The cast requires a dfButton. The sprite picks the chain: the active sprite stops
        // heartBeat and plays maximum, button_dayprice_4 plays tween_in, and any other sprite
        // starts no animation while the control is still registered below.
        if (((dfButton)control).BackgroundSprite.Equals("button_dayprice_1"))
        {
            status = 1;
            heartBeat.Stop();
            maximum.Play();
            StartCoroutine(animationListenerVector2(maximum, "animationListenerVector2"));
        }
        else if (((dfButton)control).BackgroundSprite.Equals("button_dayprice_4"))
        {
            status = 2;
            tween_in.Play();
            StartCoroutine(tweenInListener());
        }
        multi_touch_manager.Instance.add(_this = control);
    } // OnMouseDown


    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = false;
    } // OnMouseUp

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Sets the flag when Utils.isOutOfControl returns false; only the next OnMouseDown clears
        // it.
        if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent))
        {
            isOutOfControl = true;
        }
    } //OnMouseMove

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
                    StartCoroutine(isMouseDownListener());
                }
                break;
            }
        }
    } // TweenInListener
    
    // 心跳动画监听。
    private System.Collections.IEnumerator animationListenerVector2(dfTweenVector2 animation, string coroutine_name)
    {
        while (true)
        {
            if (animation.IsPlaying)
                yield return null;
            else
            {
                StopCoroutine(coroutine_name);
                // Once maximum stops, a released press restarts heartBeat and opens, while a held
                // press waits in isMouseDownListener2.
                if (isMouseDown == false)
                {
                    heartBeat.Play();
                    open();
                }else{
                    StartCoroutine(isMouseDownListener2());
                }
                break;
            }
        }
    }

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
                // If the pointer is flagged outside while held, tween_out plays and the control is
                // unregistered without calling open.
                if (isOutOfControl)
                {
                    tween_out.Play();
                    StopCoroutine("isMouseDownListener");
                    multi_touch_manager.Instance.remove(_this);
                    break;
                }
                else
                {
                    yield return null;
                }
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

    /// <summary>
    /// Waits like isMouseDownListener but for the maximum chain: heartBeat restarts on both exits,
    /// and only release reaches open.
    /// </summary>
    private System.Collections.IEnumerator isMouseDownListener2()
    {
        while (true)
        {
            if (isMouseDown)
            {
                if (isOutOfControl)
                {
                    heartBeat.Play();
                    StopCoroutine("isMouseDownListener2");
                    multi_touch_manager.Instance.remove(_this);
                    break;
                }
                else
                {
                    yield return null;
                }
            }
            else
            {
                StopCoroutine("isMouseDownListener2");
                heartBeat.Play();
                open();
                break;
            }
        }
    }

    // 按钮事件
    private void open()
    {
        // A count above zero from remove stops here, so no sound, sprite change or panel display
        // happens.
        if (multi_touch_manager.Instance.remove(_this) > 0) return;
        if (GameConfig.IsCanPlaySound) clip.Play();

        int loginDay = MyContinuousLoginControl.getTodayLoginCount();
        // Runs the same sprite pass as OnClick, but a day without a prize keeps the loop going
        // instead of returning; it is the last iteration either way.
        for (int i = 0; i <= loginDay; i++)
        {
            if (i == loginDay)
            {
                dfButton button = (dfButton)rewards[i];
                if (!MyContinuousLoginControl.isCanPrizeReward())
                {
                    button.BackgroundSprite = "button_dayprice_2";
                }
                else
                {
                    button.BackgroundSprite = "button_dayprice_1";
                    dfTweenVector2 tmp = button.GetComponent<dfTweenVector2>();
                    tmp.Play();
                }
            }
            else
            {
                ((dfButton)rewards[i]).BackgroundSprite = "button_dayprice_2";
            }
        }

        // The mask is brought forward first and the reward panel after it, leaving the panel above
        // the mask.
        mask.BringToFront();
        mask.Show();
        reward.BringToFront();
        reward.Show();
    }
}
