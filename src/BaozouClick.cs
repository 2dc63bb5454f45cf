/*
 * Buys one yellow skill when the button is pressed and released, with the same press flow as the
 * bag button. The press plays tween_in and registers with multi_touch_manager, and polling
 * coroutines wait for release or cancellation before tween_out and doClick. doClick asks
 * ShopControl.buySkill for a result code. Depending on that code it shows nomoneyPanel, logs the
 * failure, or refreshes the gold and skill-count labels and plays the success tweens. OnClick is
 * empty, so only the press path leads to a purchase.
 */
using UnityEngine;
using System.Collections;
using com.dalnero.fishandblock;

public class BaozouClick : MonoBehaviour {
	public dfTweenGroup tween;
	public dfTweenGroup success;
	public dfLabel globalCoin;
	public dfLabel shopCoin;
	public dfLabel chargeCoin;
	public dfLabel yellowSkillCount;
	public dfPanel nomoneyPanel;
	private bool isMouseDown = false;
	public dfTweenVector2 tween_in;
	public dfTweenVector2 tween_out;
	public AudioSource clip; //用于 播放得到道具的音效
	private bool isOutOfControl = false;
	private dfControl _this;
	// Use this for initialization
	void Start () { 
		// Each reference left empty in the editor falls back to the component of that type on this
		// same GameObject, so the four label fallbacks resolve to one and the same dfLabel.
		if (tween == null) {
			tween = GetComponent<dfTweenGroup>();
		}
		if (success == null) {
			success = GetComponent<dfTweenGroup>();
		}
		if (globalCoin == null) {
			globalCoin = GetComponent<dfLabel>();
		}
		if (shopCoin == null) {
			shopCoin = GetComponent<dfLabel>();
		}
		if (chargeCoin == null) {
			chargeCoin = GetComponent<dfLabel>();
		}
		if (yellowSkillCount == null) {
			yellowSkillCount = GetComponent<dfLabel>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
	}
	
	public void OnMouseDown (dfControl control, dfMouseEventArgs mouseEvent) {
		isMouseDown = true;
		isOutOfControl = false;
		// A press during either tween only updates the flags; no new animation or registration
		// starts.
		if (tween_in.IsPlaying || tween_out.IsPlaying) return;
		
		
		tween_in.Play ();
		StartCoroutine (tweenInListener ());
		
		multi_touch_manager mtm = multi_touch_manager.Instance;
		_this =  control;
		mtm.add (_this);
		
	}
	
	public void OnMouseUp (dfControl control, dfMouseEventArgs mouseEvent) {
		isMouseDown = false;
	}
	
	public void OnMouseMove (dfControl control, dfMouseEventArgs mouseEvent) {
		// Flags the press as cancelled when Utils.isOutOfControl returns false while held, so
		// isMouseDownListener aborts without buying.
		if (isMouseDown && !Utils.isOutOfControl (control, mouseEvent)) isOutOfControl = true;
		
	}
	IEnumerator coroutineListener(){
		while (true) {
			if(tween.IsPlaying){
				yield return null;
			}else{
				StopCoroutine("coroutineListener");
				doClick();
				break;
			}
		}
	}
	
	IEnumerator tweenInListener(){
		while (true) {
			if(tween_in.IsPlaying){
				yield return null;
			}else{
				StopCoroutine("tweenInListener");
				if(!isMouseDown){
					tween_out.Play ();
					StartCoroutine (tweenOutListener ());
				}else{
					StartCoroutine(isMouseDownListener());
				}
				break;
			}
		}
	}
	
	IEnumerator tweenOutListener(){
		while (true) {
			if(tween_out.IsPlaying){
				yield return null;
			}else{
				StopCoroutine("tweenOutListener");
				doClick();
				break;
			}
		}
	}
	
	IEnumerator isMouseDownListener(){
		while (true) {
			if(isMouseDown){
				if(isOutOfControl){
					tween_out.Play ();
					multi_touch_manager.Instance.remove(_this);
					StopCoroutine("isMouseDownListener");
					break;
				}
				yield return null;
			}else{
				StopCoroutine("isMouseDownListener");
				tween_out.Play ();
				StartCoroutine (tweenOutListener ());
				break;
			}
		}
	}
	
	private void doClick(){
		// A positive result from remove ends the click here, with no sound and no purchase
		// attempt.
		if (multi_touch_manager.Instance.remove(_this) > 0) {
			return;
		}
		if (GameConfig.IsCanPlaySound) {
			clip.Play();
		}
		// The cast lets the result be compared with each GameSkillBuying code; a code matching
		// none of the four branches leaves the screen unchanged.
		int ret = (int)ShopControl.buySkill (MyGameSkill.GameSkillIndex.GAME_SKILL_yellow);
		if (ret == (int)MyGameSkill.GameSkillBuying.BUYING_ENOUGH_MONEY) {
			nomoneyPanel.Show ();
		} else if (ret == (int)MyGameSkill.GameSkillBuying.BUYING_ENOUGH_SKILL) {
			Debug.Log("skill not enough");
		} else if (ret == (int)MyGameSkill.GameSkillBuying.BUYING_FAIL) {
			Debug.Log ("don't know why, but fail");
		} else if (ret == (int)MyGameSkill.GameSkillBuying.BUYING_SUCCESS) {
			// globalCoin may be absent; the shop, charge and skill-count labels are written
			// without a check, each from a fresh ShopControl query.
			if (globalCoin != null) {
				globalCoin.Text = ShopControl.getGameGold().ToString();
			}
			shopCoin.Text = ShopControl.getGameGold().ToString();
			chargeCoin.Text = ShopControl.getGameGold().ToString();
			yellowSkillCount.Text = ShopControl.getGameSkillNum (MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).ToString();
			// Playing success only when idle keeps a quick second purchase from restarting the
			// animation midway.
			if (!success.IsPlaying) {
				success.Play ();
			}
		}
	}
}
