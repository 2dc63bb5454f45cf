/*
 * Runs the yellow skill button in the same way as the blue and green scripts. An encrypted counter
 * holds the charges and drives the visibility of the sprite and label. The press gesture plays
 * tween_in, then tween_out, and ends in doCast. doCast spends a charge locally and in ShopControl,
 * raises the static yellow fire flag, restarts SkillScript_Blue's public countdown and this
 * skill's own countdown, and calls SkillCastModel.castYellow. The OnClick handler is a separate
 * single-click route through the model's castAll.
 */
using UnityEngine;
using System.Collections;
using Dalnero.Platform;
using com.dalnero.fishandblock;

public class SkillScript_Yellow : Skills {

	public dfLabel count;
	public SkillCastModel model;
	public dfTweenGroup group;
	public dfSprite yellow;
	private int skillYellowMaxNum;
	/// <summary>
	/// Static fire flag, raised by each cast and reset by hasFireYellow; it is read through
	/// isNeedFireYellow.
	/// </summary>
	private static bool isNeedFireSkillYellow;
    private CountDown cdSkill;
	MyEncryptInt skillYellowCount = new MyEncryptInt();
    bool valid = true;

    bool isMouseDown;
    public dfTweenGroup tween_in;
    public dfTweenGroup tween_out;
    bool isOutOfControl;
    dfControl _this;

    float when_cast;

    public static bool isNeedFireYellow()
    {
        if (isNeedFireSkillYellow)
        {
            return true;
        }
        return false;
    }

    public static void hasFireYellow()
    {
        isNeedFireSkillYellow = false;
    }

    /// <summary>
    /// Builds the countdown from the shop's length for this skill the first time, then only
    /// restarts it.
    /// </summary>
    public override void cdStart()
    {
        if (cdSkill == null)
        {
            cdSkill = CountDownControl.share().creatCountDown(ShopControl.getGameSkillCD(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow));
        }
        else
        {
            cdSkill.restart();
        }
    }

    /// <summary>
    /// Returns 0 until cdStart has run at least once.
    /// </summary>
    public override float getSkillCDPro()
    {
        if (cdSkill != null)
        {
            return cdSkill.CountDownPro();
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Releases the countdown when the button is destroyed, so a new one is created on the next
    /// cdStart.
    /// </summary>
    void OnDestroy()
    {
        if (cdSkill != null)
        {
            cdSkill.removeCountDown();
            cdSkill = null;
        }
    }


    // Use this for initialization
    void Start () {
        int skillOwnCount = ShopControl.getGameSkillUseNum(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow);
        int skillBuyCount = ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).readDataEncrypt();
        int temp = skillOwnCount;
        // The count is capped at the bought number: 2 usable with 1 bought gives 1.
        if (temp > skillBuyCount)
        {
            temp = skillBuyCount;
        }
        skillYellowCount.changeData(temp);
        isNeedFireSkillYellow = false;
        if (count == null)
		{
			count = GetComponent<dfLabel>();
		}
		if(model == null)
		{
			model = GetComponent<SkillCastModel>();
		}
		if(group == null)
		{
			group = GetComponent<dfTweenGroup>();
		}
		if(yellow == null)
		{
			yellow = GetComponent<dfSprite>();
		}
	}
	
	/// <summary>
	/// Per frame, hides the sprite and label when no charges remain and rewrites the label from the
	/// counter.
	/// </summary>
	void Update () {
		if(count != null)
		{
            int skillCount = skillYellowCount.readDataShow();
			if(skillCount == 0)
			{
				yellow.IsVisible = false;
				count.IsVisible = false;
			}
			else
			{
				yellow.IsVisible = true;
				count.IsVisible = true;
			}
			count.Text = string.Empty + skillYellowCount.readDataShow();
		}
	}

	/// <summary>
	/// Returns early before the game has started, while the model's CastEnabled is false, or with
	/// zero charges.
	/// </summary>
	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(model.main.GameStartTime == 0)
		{
			return;
		}
        int skillRemainNum = skillYellowCount.readDataShow();
        if (!model.CastEnabled || skillRemainNum < 0 || skillRemainNum == 0)
		{
			return;
		}
		model.CastEnabled = false;
		group.Play ();
		StartCoroutine(castAll());
		// The charge and the public countdown restart happen only when SkillScript_Blue's percent
		// is 0; the tween and castAll run regardless.
		if(skillYellowCount.readDataShow ()> 0 && SkillScript_Blue.getPublicSkillCountDownPro() <= 0)
		{
            skillYellowCount.subData(1);
            ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).subData(1);
            ShopControl.saveGameMoney();
            SkillScript_Blue.skillCountdownStart();
            isNeedFireSkillYellow = true;
            count.Text = skillYellowCount.readDataShow() + string.Empty;
            Debug.Log("cast yellow skill");
		}
	}

    /// <summary>
    /// Holds the call to model.castAll until group has finished playing.
    /// </summary>
    public IEnumerator castAll()
    {
        while (true)
        {
            if (group.IsPlaying)
            {
                yield return null;
            }
            else{
				model.castAll();
				StopCoroutine("castAll");
                break;
            }
        }
    }

    public bool isValid()
    {
        return valid;
    }

    #region double click

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true;
        isOutOfControl = false;
        int skillRemainNum = skillYellowCount.readDataShow();
        // Nothing starts if a tween is playing, casting is disabled, no charges remain or the game
        // has not started; isMouseDown is still set.
        if (tween_in.IsPlaying || tween_out.IsPlaying || !cast_enabled || skillRemainNum < 0 || skillRemainNum == 0 || model.main.GameStartTime == 0)
        {
            return;
        }
        tween_in.Play();
        StartCoroutine(tweenInListener());

        // Registered with the multi-touch manager here; doCast or a cancelled gesture removes it
        // again.
        multi_touch_manager manager = multi_touch_manager.Instance;
        _this = control;
        manager.add(_this);
    }

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = false;
    }

    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // While the button is held, a move for which Utils.isOutOfControl2 returns false raises
        // isOutOfControl.
        if (isMouseDown == true && !Utils.isOutOfControl2(control, mouseEvent))
        {
            isOutOfControl = true;
        }
    }

    /// <summary>
    /// Once tween_in ends, the gesture branches on whether the button has already been released.
    /// </summary>
    IEnumerator tweenInListener()
    {
        while (true)
        {
            if (tween_in.IsPlaying)
            {
                yield return null;
            }
            else
            {
                StopCoroutine("tweenInListener");
                if (!isMouseDown)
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
            {
                yield return null;
            }
            else
            {
                StopCoroutine("tweenOutListener");
                doCast();
                break;
            }
        }
    }

    /// <summary>
    /// A set isOutOfControl while the button is held plays tween_out with no cast, and a release
    /// plays tween_out and then casts.
    /// </summary>
    IEnumerator isMouseDownListener()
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

    void doCast()
    {
        // The cast stops here, before any charge is taken, when remove returns a positive value.
        if (multi_touch_manager.Instance.remove(_this) > 0)
        {
            return;
        }
        cast_enabled = false;
        skillYellowCount.subData(1);
        ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).subData(1);
        ShopControl.saveGameMoney();
        isNeedFireSkillYellow = true;
        count.Text = skillYellowCount.readDataShow() + string.Empty;
        when_cast = Time.realtimeSinceStartup;
        // The public countdown and the skill countdown must run before model.castYellow starts its
        // watchers, which finish on a reading of zero.
        SkillScript_Blue.skillCountdownStart();
        cdStart();
        model.castYellow();
    }
    #endregion
}
