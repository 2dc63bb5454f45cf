/*
 * Drives the cooldown fill of the blue, yellow and green skill sprites and controls when casting
 * is allowed. The skill scripts call castAll, castBlue, castYellow or castGreen. Each of these
 * starts coroutines that poll a countdown every frame and write its progress into a sprite's
 * FillAmount. When the countdown reaches zero, a cooldown-over tween plays, and casting is
 * re-enabled only after that tween ends. castEnabled is shared with the skill scripts through
 * CastEnabled: they clear it before a cast, and the coroutines here set it again. The per-skill
 * watchers keep each Skills object's Is_Cooling_Down and Cast_Enabled in step with its fill.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class SkillCastModel : MonoBehaviour {
    /// <summary>
    /// Start time of the last doCast or castAll, read by the cooldown coroutines.
    /// </summary>
    float whenCast;
    public dfSprite blue;
    public dfSprite yellow;
    public dfSprite green;
    /// <summary>
    /// Length in seconds of the doCast cooldown; a value of 0 from the inspector is replaced by 1
    /// in Start.
    /// </summary>
    public float globalCD;
    public dfTweenGroup group;
    public Main main;
    public SkillScript_Blue blue_skill;
    public SkillScript_Yellow yellow_skill;
    public SkillScript_Green green_skill;
    public dfTweenGroup blue_cd_over;
    public dfTweenGroup yellow_cd_over;
    public dfTweenGroup green_cd_over;
    bool castEnabled = true;

    public bool CastEnabled
    {
        get { return castEnabled; }
        set { castEnabled = value; }
    }


	// Use this for initialization
	void Start () {
        // Each unassigned reference falls back to a component on this GameObject, so all three
        // sprites resolve to the same dfSprite when none are set.
        if(blue == null)
        {
            blue = GetComponent<dfSprite>();
        }
        if(yellow == null)
        {
            yellow = GetComponent<dfSprite>();
        }
        if(green == null)
        {
            green = GetComponent<dfSprite>();
        }
        if(globalCD == 0)
        {
            globalCD = 1f;
        }
        if(group == null)
        {
            group = GetComponent<dfTweenGroup>();
        }
        if(main == null)
        {
            main = GetComponent<Main>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Ignored while casting is disabled; otherwise empties the sprite's fill and lets
    /// cooldown(skill) refill it.
    /// </summary>
    public void doCast(dfSprite skill)
    {
        if(!castEnabled)
        {
            return;
        }        
        whenCast = Time.realtimeSinceStartup;
        skill.FillAmount = 0;
        StartCoroutine(cooldown(skill));
    }

    public IEnumerator cooldown(dfSprite skill)
    {
        while(true)
        {
            // Progress grows from 0 past 1 over globalCD seconds; with globalCD 2 and 1 second
            // passed, FillAmount is 0.5.
            float time_passed = Time.time - whenCast;
            float progress = time_passed / globalCD;
            skill.FillAmount = progress;
            // The loop ends only once progress passes 1, and that is where casting is re-enabled.
            if(progress > 1f)
            {
                castEnabled = true;
                StopCoroutine("cooldown");
                break;
            }

            yield return null;
        }
    }

    public IEnumerator cooldown()
    {
        while (true)
        {
            float time_passed = Time.time - whenCast;
            // The public countdown comes back as an integer percent from 0 to 100, so 37 gives
            // progress 0.37 and a FillAmount of 0.63 on all three sprites.
            float progress = SkillScript_Blue.getPublicSkillCountDownPro() / 100f;
            blue.FillAmount = 1 - progress;
            yellow.FillAmount = 1 - progress;
            green.FillAmount = 1 - progress;
            // At zero all sprites are full; group's tween plays and allCooldown waits for it to
            // end before casting is allowed again.
            if (progress == 0 || progress < 0)
            {
                group.Play();
                StopCoroutine("cooldown");
                StartCoroutine(allCooldown());
                break;
            }

            yield return null;
        }
    }

    public IEnumerator allCooldown()
    {
        while (true)
        {
            // Polls once per frame, so castEnabled stays false for as long as group is playing.
            if (group.IsPlaying)
            {
                yield return null;
            }
            else
            {
                castEnabled = true;
                StopCoroutine("allCooldown");
                break;
            }

        }
    }

    /// <summary>
    /// Called from the skill scripts' castAll coroutines once their own group tween has finished.
    /// </summary>
    public void castAll()
    {
        whenCast = Time.realtimeSinceStartup;
        StartCoroutine(cooldown());
    }

    /// <summary>
    /// Starts the blue skill's own watcher, plus a public-countdown watcher for each other skill
    /// that is not already cooling down, so a skill whose own cooldown is running keeps its own
    /// fill.
    /// </summary>
    public void castBlue()
    {
        StartCoroutine(skillWatcher(blue_skill, blue, blue_cd_over));
        if (!yellow_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(yellow_cd_over, blue_skill.CastTime, yellow, yellow_skill));
        }
        if (!green_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(green_cd_over, blue_skill.CastTime, green, green_skill));
        }
    }

    /// <summary>
    /// Same pattern as castBlue, with yellow as the skill being cast.
    /// </summary>
    public void castYellow()
    {
        StartCoroutine(skillWatcher(yellow_skill, yellow, yellow_cd_over));
        if (!blue_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(blue_cd_over, blue_skill.CastTime, blue, blue_skill));
        }
        if (!green_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(green_cd_over, blue_skill.CastTime, green, green_skill));
        }
    }

    /// <summary>
    /// Same pattern as castBlue, with green as the skill being cast.
    /// </summary>
    public void castGreen()
    {
        StartCoroutine(skillWatcher(green_skill, green, green_cd_over));
        if (!yellow_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(yellow_cd_over, blue_skill.CastTime, yellow, yellow_skill));
        }
        if (!blue_skill.Is_Cooling_Down)
        {
            StartCoroutine(gcdWatcher(blue_cd_over, blue_skill.CastTime, blue, blue_skill));
        }
    }

    /// <summary>
    /// Marks the skill disabled and cooling while the public countdown runs, and mirrors that
    /// countdown into skillSprite.
    /// </summary>
    IEnumerator gcdWatcher(dfTweenGroup cd_over_tween, float castTime, dfSprite skillSprite, Skills _skill)
    {
        _skill.Cast_Enabled = false;
        _skill.Is_Cooling_Down = true;
        while (true)
        {
            float time_passed = Time.time - castTime;
            float progress = SkillScript_Blue.getPublicSkillCountDownPro() / 100f;
            skillSprite.FillAmount = 1 - progress;
            // When the public countdown has never been created the percent is 0, so this branch is
            // taken on the first frame.
            if (progress == 0 || progress < 0)
            {
                cd_over_tween.Play();
                StartCoroutine(skillCooldownOver(cd_over_tween, _skill));
                break;
            }

            yield return null;
        }
    }

    IEnumerator skillWatcher(Skills _skill, dfSprite color, dfTweenGroup cd_over_tween)
    {
        // Only Is_Cooling_Down is set here; the calling skill's doCast has already cleared
        // cast_enabled.
        _skill.Is_Cooling_Down = true;
        while (true)
        {
            // getSkillCDPro returns the skill countdown's fraction, or 0 if cdStart has never run,
            // which ends the watcher at once.
            float progress = _skill.getSkillCDPro();
            color.FillAmount = 1 - progress;
            if (progress == 0 || progress < 0)
            {
                cd_over_tween.Play();
                StartCoroutine(skillCooldownOver(cd_over_tween, _skill));
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Waits for the tween so the skill is re-enabled only after the animation ends, then clears
    /// both flags together.
    /// </summary>
    IEnumerator skillCooldownOver(dfTweenGroup cooldownTween, Skills _skill)
    {
        while (true)
        {
            if (cooldownTween.IsPlaying)
            {
                yield return null;
            }
            else
            {
                _skill.Cast_Enabled = true;
                _skill.Is_Cooling_Down = false;
                break;
            }

        }
    }
}
