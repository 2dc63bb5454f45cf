/*
 * Runs the green skill button and follows the same pattern as SkillScript_Blue. Charges are kept
 * in an encrypted counter, and Update shows or hides the button by that count. A press-and-release
 * gesture played through tween_in and tween_out ends in doCast. doCast spends a charge in the
 * counter and in ShopControl, raises the static green fire flag, restarts SkillScript_Blue's
 * shared public countdown and this skill's own countdown, and then calls SkillCastModel.castGreen.
 * OnClick offers a single-click path that goes through the model's castAll instead.
 */
using UnityEngine;
using System.Collections;
using Dalnero.Platform;
using com.dalnero.fishandblock;

public class SkillScript_Green : Skills {

	public dfLabel count;
	public SkillCastModel model;
	public dfTweenGroup group;
	public dfSprite green;
	private int skillGreenMaxNum;
	/// <summary>
	/// Raised on each cast, read through isNeedFireGreen and cleared by hasFireGreen; it is static
	/// and shared.
	/// </summary>
	private static bool isNeedFireSkillGreen;
	private CountDown cdSkill;
	MyEncryptInt skillGreenCount = new MyEncryptInt();
    bool valid = true;

    bool isMouseDown;
    public dfTweenGroup tween_in;
    public dfTweenGroup tween_out;
    bool isOutOfControl;
    dfControl _this;

    float when_cast;

    public static bool isNeedFireGreen()
    {
        if (isNeedFireSkillGreen)
        {
            return true;
        }
        return false;
    }

    public static void hasFireGreen()
    {
        isNeedFireSkillGreen = false;
    }

    /// <summary>
    /// Creates this skill's countdown from the shop's configured length on first use and restarts
    /// it afterwards.
    /// </summary>
    public override void cdStart()
    {
        if (cdSkill == null)
        {
            cdSkill = CountDownControl.share().creatCountDown(ShopControl.getGameSkillCD(MyGameSkill.GameSkillIndex.GAME_SKILL_green));
        }
        else
        {
            cdSkill.restart();
        }
    }

    /// <summary>
    /// Returns 0 before the first cdStart, so a watcher reading it would end immediately.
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
    /// Releases the countdown through removeCountDown so that a later cdStart builds a fresh one.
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
        int skillOwnCount = ShopControl.getGameSkillUseNum(MyGameSkill.GameSkillIndex.GAME_SKILL_green);
        int skillBuyCount = ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_green).readDataEncrypt();
        int temp = skillOwnCount;
        // The count is the smaller of the usable and bought numbers: 4 usable with 6 bought gives
        // 4.
        if (temp > skillBuyCount)
        {
            temp = skillBuyCount;
        }
        skillGreenCount.changeData(temp);
        isNeedFireSkillGreen = false;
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
		if(green == null)
		{
			green = GetComponent<dfSprite>();
		}
	}
	
	/// <summary>
	/// Every frame, hides the sprite and label at zero charges and refreshes the label text.
	/// </summary>
	void Update () {
		if(count != null)
		{
            int skillCount = skillGreenCount.readDataShow();
			if(skillCount == 0)
			{
				green.IsVisible = false;
				count.IsVisible = false;
			}
			else
			{
				green.IsVisible = true;
				count.IsVisible = true;
			}

            count.Text = string.Empty + skillGreenCount.readDataShow();
        }
	}

	/// <summary>
	/// Ignored before the game starts, while the model blocks casting, or at zero charges.
	/// </summary>
	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(model.main.GameStartTime == 0)
		{
			return;
		}
		int skillRemainNum = skillGreenCount.readDataShow ();
		if(! model.CastEnabled || skillRemainNum < 0 || skillRemainNum == 0)
		{
			return;
		}
		model.CastEnabled = false;
		group.Play ();
		StartCoroutine(castAll());
		// A charge is spent only when the shared public countdown reads 0; otherwise the group
		// tween and model.castAll still run.
		if(skillGreenCount.readDataShow ()> 0 && SkillScript_Blue.getPublicSkillCountDownPro() <= 0)
		{
            skillGreenCount.subData(1);
            ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_green).subData(1);
            ShopControl.saveGameMoney();
            SkillScript_Blue.skillCountdownStart();
            isNeedFireSkillGreen = true;
            count.Text = skillGreenCount.readDataShow() + string.Empty;
            Debug.Log("cast green skill");
        }
	}

    /// <summary>
    /// Starts the model's all-skills cooldown only after this button's group tween has stopped.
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



    #region double cliclk

    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true;
        isOutOfControl = false;
        int skillRemainNum = skillGreenCount.readDataShow();
        // The gesture starts only if no tween is playing, the skill is enabled, charges remain and
        // the game has started; isMouseDown is set regardless.
        if (tween_in.IsPlaying || tween_out.IsPlaying || !cast_enabled || skillRemainNum < 0 || skillRemainNum == 0 || model.main.GameStartTime == 0)
        {
            return;
        }
        tween_in.Play();
        StartCoroutine(tweenInListener());

        // This control stays registered with the multi-touch manager until doCast or a cancel
        // removes it.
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

        // isOutOfControl is raised while the button is held and Utils.isOutOfControl2 returns
        // false.
        if (isMouseDown == true && !Utils.isOutOfControl2(control, mouseEvent))
        {
            isOutOfControl = true;
        }
    }

    /// <summary>
    /// When tween_in finishes, a released button moves on to tween_out and the cast, while a held
    /// one is watched by isMouseDownListener.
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
    /// A set isOutOfControl while the button is held cancels the gesture with tween_out and no
    /// cast; a release plays tween_out and then casts.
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
        // A positive result from remove abandons the cast before any charge is spent.
        if (multi_touch_manager.Instance.remove(_this) > 0)
        {
            return;
        }
        cast_enabled = false;
        skillGreenCount.subData(1);
        ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_green).subData(1);
        ShopControl.saveGameMoney();
        isNeedFireSkillGreen = true;
        count.Text = skillGreenCount.readDataShow() + string.Empty;
        when_cast = Time.realtimeSinceStartup;
        // The countdowns are restarted before model.castGreen so its watchers read a running
        // countdown instead of finishing on zero.
        SkillScript_Blue.skillCountdownStart();
        cdStart();
        model.castGreen();
    }
    #endregion
}
