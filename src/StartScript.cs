/*
 * Drives the start screen. It plays a fade while loading, then reveals the menu once the game's
 * open-time update has finished, shows the gold balance and marks the daily reward button. If
 * GameJustOpen already reports the update done, Start calls updateOver at once; otherwise
 * updateOver runs when the gameJustOpen event fires. A repeating gold-change listener keeps three
 * coin labels in sync, and OnDestroy removes both listeners.
 */
using UnityEngine;
using System.Collections;
using Dalnero.Platform;

public class StartScript : MonoBehaviour {

    public dfTweenFloat fadeInfadeOut;
    public dfLabel loading;
    public dfTweenGroup appear;
    public dfLabel playCoin;
    public dfLabel shopCoin;
    public dfLabel chargeCoin;
    public dfButton reward;
    public dfTweenFloat in_and_out;
	// Use this for initialization
	void Start () {
        // Unassigned references fall back to components on this GameObject; shopCoin, chargeCoin
        // and in_and_out have no fallback and must be assigned in the inspector.
        if(fadeInfadeOut == null)
        {
            fadeInfadeOut = GetComponent<dfTweenFloat>();
        }
        if(loading == null)
        {
            loading = GetComponent<dfLabel>();
        }
        if(appear == null)
        {
            appear = GetComponent<dfTweenGroup>();
        }
        if(playCoin == null)
        {
            playCoin = GetComponent<dfLabel>();
        }
        if(reward == null)
        {
            reward = GetComponent<dfButton>();
        }
        fadeInfadeOut.Play();
        if (GameJustOpen.IsUpdataEnd)
        {
            updateOver(this);
        }
        else
        {
            CEventProxy.AddEvent(EventKeys.event_key_gameJustOpen, updateOver);
        }
        CEventProxy.AddEventRepeat(EventKeys.event_key_gamedatachange_gold, updateCoin);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void updateOver(object obj)
    {
        if(fadeInfadeOut.IsPlaying)
        {
            fadeInfadeOut.Stop();
        }
        loading.IsVisible = false;
        appear.Play();
        // Started by name so that apperWatcher can stop itself with StopCoroutine("apperWatcher").
        StartCoroutine("apperWatcher");
        playCoin.Text = ShopControl.getGameGold().ToString();
        // When a login reward can be claimed, the button gets the first sprite and every
        // dfTweenVector2 on it named "heart_beat" plays.
        if (MyContinuousLoginControl.isCanPrizeReward())
        {
            reward.BackgroundSprite = "button_dayprice_1";
            dfTweenVector2[] tween = reward.GetComponents<dfTweenVector2>();
            for(int i=0; i < tween.Length; i++)
            {
                if (tween[i].TweenName.Equals("heart_beat"))
                {
                    tween[i].Play();
                }
            }
        }
        else
        {
            reward.BackgroundSprite = "button_dayprice_4";
        }
    }

    /// <summary>
    /// Chains the animations: in_and_out starts only after appear has finished.
    /// </summary>
    public IEnumerator apperWatcher()
    {
        while (true)
        {
            if (appear.IsPlaying)
            {
                yield return null;
            }
            else
            {
                in_and_out.Play();
                StopCoroutine("apperWatcher");
                break;
            }
        }
    }

    public void updateCoin(object obj)
   {
        playCoin.Text = ShopControl.getGameGold().ToString();
        shopCoin.Text = ShopControl.getGameGold().ToString();
        chargeCoin.Text = ShopControl.getGameGold().ToString();
    }

    /// <summary>
    /// Removing both handlers stops the event proxy from calling into this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        CEventProxy.RemoveEvent(EventKeys.event_key_gameJustOpen, updateOver);
        CEventProxy.RemoveEvent(EventKeys.event_key_gamedatachange_gold, updateCoin);
    }

}
