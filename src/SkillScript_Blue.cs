/*
 * Runs the blue skill button: it keeps the remaining charge count, shows or hides the button and
 * its label by that count, and casts the skill on a press-and-release gesture. OnMouseDown plays
 * tween_in. If the button is released, during or after that tween, tween_out plays and then doCast
 * runs; if a move event sets isOutOfControl while the button is still held, the gesture is
 * cancelled. doCast spends a charge both locally and in ShopControl, saves, raises a static fire
 * flag, restarts the public countdown and this skill's own countdown, and hands off to
 * SkillCastModel.castBlue. The static public countdown declared here is also the one the green and
 * yellow scripts restart and read.
 */
using UnityEngine;
using System.Collections;
using Dalnero.Platform;
using com.dalnero.fishandblock;

public class SkillScript_Blue : Skills {

	public dfLabel count;
	public SkillCastModel model;
	public dfTweenGroup group;
	public dfSprite blue;
	private int skillBlueMaxNum;
	/// <summary>
	/// Set on each cast, read through isNeedFireBlue and cleared by hasFireBlue; it is static, so
	/// every instance shares it.
	/// </summary>
	private static bool isNeedFireSkillBlue;
	private CountDown cdSkill;
	/// <summary>
	/// Public countdown shared by all three skill scripts; it is created by the first
	/// skillCountdownStart and restarted on later calls.
	/// </summary>
	private static CountDown cdPublic;
    // encrypt number data
    MyEncryptInt skillBlueCount = new MyEncryptInt();
    bool valid = true;

    // variables for double click
    bool isMouseDown;
    public dfTweenGroup tween_in;
    public dfTweenGroup tween_out;
    bool isOutOfControl;
    dfControl _this;

    float when_cast;

    public static bool isNeedFireBlue()
    {
        if (isNeedFireSkillBlue)
        {
            return true;
        }
        return false;
    }

    public static void hasFireBlue()
    {
        isNeedFireSkillBlue = false;
    }

    /// <summary>
    /// Creates the countdown on first use with the shop's configured length for this skill, then
    /// reuses it through restart.
    /// </summary>
    public override void cdStart()
    {
        if (cdSkill == null)
        {
            cdSkill = CountDownControl.share().creatCountDown(ShopControl.getGameSkillCD(MyGameSkill.GameSkillIndex.GAME_SKILL_blue));
        }
        else
        {
            cdSkill.restart();
        }
    }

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
    /// Hands the countdown back through removeCountDown and drops the reference, so a later cdStart
    /// would create a new one.
    /// </summary>
    void OnDestroy()
    {
        if (cdSkill != null)
        {
            cdSkill.removeCountDown();
            cdSkill = null;
        }
    }

    public static void skillCountdownStart()
    {
        if (cdPublic == null)
        {
            cdPublic = CountDownControl.share().creatCountDown(ShopControl.getGameSkillPublicCD());
        }
        else
        {
            cdPublic.restart();
        }
    }

    /// <summary>
    /// Converts the public countdown fraction to an integer percent clamped to 0..100, truncating:
    /// 0.379 gives 37 and 1.2 gives 100. Returns 0 when no public countdown exists yet, which the
    /// callers treat as no cooldown running.
    /// </summary>
    public static int getPublicSkillCountDownPro()
    {
        if (cdPublic != null)
        {
            float cdPro = cdPublic.CountDownPro();
            int cdPercent = (int)(cdPro * 100);
            if (cdPercent > 100)
            {
                return 100;
            }
            if (cdPercent < 0)
            {
                return 0;
            }
            return cdPercent;
        }
        else
        {
            return 0;
        }
    }

    // Use this for initialization
    void Start () {
        // The fire flag is static, so it is reset whenever a new instance starts.
        isNeedFireSkillBlue = false;
        int skillOwnCount = ShopControl.getGameSkillUseNum(MyGameSkill.GameSkillIndex.GAME_SKILL_blue);
        int skillBuyCount = ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_blue).readDataEncrypt();
        int temp = skillOwnCount;
        // Charges are the smaller of the usable count and the bought count: 5 usable with 3 bought
        // gives 3.
        if (temp > skillBuyCount)
        {
            temp = skillBuyCount;
        }
        skillBlueCount.changeData(temp);
		if(count == null)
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
		if(blue == null)
		{
			blue = GetComponent<dfSprite>();
		}
	}
	
	/// <summary>
	/// Runs every frame, hiding the sprite and label at zero charges and rewriting the label from
	/// the encrypted count.
	/// </summary>
	void LateUpdate () {
		if(count != null)
		{

            int skillCount = skillBlueCount.readDataShow();
			if(skillCount == 0)
			{
				blue.IsVisible = false;
				count.IsVisible = false;
			}
			else
			{
				blue.IsVisible = true;
				count.IsVisible = true;
			}

            count.Text = string.Empty + skillBlueCount.readDataShow();
		}

    }

    /// <summary>
    /// Single-click cast path. It does nothing before the game has started, while the model has
    /// casting disabled, or when no charges are left.
    /// </summary>
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (model.main.GameStartTime == 0)
        {
            return;
        }
        Debug.Log(skillBlueCount.readDataShow());
        int skillRemainNum = skillBlueCount.readDataShow();
        if (!model.CastEnabled || skillRemainNum < 0 || skillRemainNum == 0)
        {
            return;
        }
        // Casting stays disabled until the model's allCooldown sees its group tween end.
        model.CastEnabled = false;
        group.Play();
        StartCoroutine(castAll());
        // A charge is spent and the public countdown restarted only when no public countdown is
        // running; the tween and model.castAll run in either case.
        if (skillBlueCount.readDataShow()> 0 && getPublicSkillCountDownPro() <= 0)
        {
            skillBlueCount.subData(1);
            ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_blue).subData(1);
            ShopControl.saveGameMoney();
            skillCountdownStart();
            isNeedFireSkillBlue = true;
            Debug.Log("cou: " + skillBlueCount.readDataShow());
            count.Text = skillBlueCount.readDataShow() + string.Empty;
        }
    }

    /// <summary>
    /// Waits for this button's group tween to finish before starting the model's shared cooldown
    /// display.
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

    public bool IsValid
    {
        set
        {
            valid = value;
        }
        get
        {
            return valid;
        }
    }

    /// <summary>
    /// Real time of the last doCast.
    /// </summary>
    public float CastTime
    {
        get
        {
            return when_cast;
        }
    }


    #region double click functions

    /// <summary>
    /// The press is always recorded, but the tween and gesture start only if neither tween is
    /// playing, the skill is enabled, charges remain and the game has started.
    /// </summary>
    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = true;
        isOutOfControl = false;
        int skillRemainNum = skillBlueCount.readDataShow();
        if (tween_in.IsPlaying || tween_out.IsPlaying || !cast_enabled || skillRemainNum < 0 || skillRemainNum == 0 || model.main.GameStartTime == 0)
        {
            return;
        }
        tween_in.Play();
        StartCoroutine(tweenInListener());

        // The control is registered with the multi-touch manager and removed again in doCast or
        // when the gesture is cancelled.
        multi_touch_manager manager = multi_touch_manager.Instance;
        _this = control;
        manager.add(_this);
    }

    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        isMouseDown = false;
    }

    /// <summary>
    /// While the button is held, isOutOfControl is raised whenever Utils.isOutOfControl2 returns
    /// false; isMouseDownListener then cancels the gesture.
    /// </summary>
    public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (isMouseDown == true && !Utils.isOutOfControl2(control, mouseEvent))
        {
            isOutOfControl = true;
        }
    }

    /// <summary>
    /// After tween_in ends, an already released button goes on to tween_out and the cast, while a
    /// held one is handed to isMouseDownListener.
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
    /// Polls each frame while the button is held. If isOutOfControl is set, tween_out plays without
    /// a cast; on release, tween_out plays and then the cast follows.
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
        // If remove returns a positive value, the cast is abandoned and no charge is spent.
        if (multi_touch_manager.Instance.remove(_this) > 0)
        {
            return;
        }
        cast_enabled = false;
        skillBlueCount.subData(1);
        ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_blue).subData(1);
        ShopControl.saveGameMoney();
        isNeedFireSkillBlue = true;
        count.Text = skillBlueCount.readDataShow() + string.Empty;
        when_cast = Time.realtimeSinceStartup;
        // Both countdowns start before model.castBlue because its watchers poll them every frame
        // and finish on the first reading at or below zero.
        skillCountdownStart();
        cdStart();
        model.castBlue();
    }
    #endregion
}
