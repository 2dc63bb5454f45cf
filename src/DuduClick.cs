/*
 * Buys one green skill through ShopControl when this button is pressed and released, animating the
 * press with tween_in and tween_out. OnMouseDown plays tween_in and registers the control with
 * multi_touch_manager. When tween_in finishes, tweenInListener either plays tween_out on release
 * or hands off to isMouseDownListener while the button is still held. Once tween_out ends,
 * tweenOutListener calls buy, which unregisters the control and, on success, refreshes the coin
 * and skill labels. isMouseDown, isOutOfControl and _this are shared state between the mouse
 * handlers and these coroutines.
 */
using com.dalnero.fishandblock;
using UnityEngine;
using System.Collections;

public class DuduClick : MonoBehaviour {
  public dfTweenGroup tween;
  public dfTweenGroup success;
  public dfLabel globalCoin;
  public dfLabel shopCoin;
  public dfLabel chargeCoin;
  public dfLabel greenSkillCount;
  public dfPanel nomoneyPanel;

  private bool isMouseDown = false;
  
  public dfTweenVector2 tween_in;
  public dfTweenVector2 tween_out;
  
  public AudioSource clip;

  private bool isOutOfControl = false;
  private dfControl _this;

  // Use this for initialization
  void Start () {
    // Each unassigned field falls back to a component of its type on this same GameObject, so the
    // four labels, or the two tween groups, can end up as one component.
    if (tween == null) {
      tween = this.GetComponent<dfTweenGroup> ();
    }
    
    if (success == null) {
      success = this.GetComponent<dfTweenGroup> ();
    }
    
    if (globalCoin == null) {
      globalCoin = this.GetComponent<dfLabel> ();
    }
    
    if (shopCoin == null) {
      shopCoin = this.GetComponent<dfLabel> ();
    }
    
    if (chargeCoin == null) {
      chargeCoin = this.GetComponent<dfLabel> ();
    }
    
    if (greenSkillCount == null) {
      greenSkillCount = this.GetComponent<dfLabel> ();
    }
    
    if (nomoneyPanel == null) {
      nomoneyPanel = this.GetComponent<dfPanel> ();
    }
  }
  
  // Update is called once per frame
  void Update () {
  }
  
  public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
  }
  
  public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent) {
    isMouseDown = true;
    // The flags are set before the guard, so a press that arrives while a tween is still playing
    // still updates the state that the running coroutines poll.
    isOutOfControl = false;

    if (tween_in.IsPlaying || tween_out.IsPlaying)
      return;
    
    tween_in.Play ();
    StartCoroutine (tweenInListener ());

    multi_touch_manager instance = multi_touch_manager.Instance;
    _this = control;
    instance.add (_this);
  }

  public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent) {
    isMouseDown = false;
  }

  public void OnMouseMove(dfControl control, dfMouseEventArgs mouseEvent) {
    // Sets the flag that isMouseDownListener reads when Utils.isOutOfControl returns false during
    // a press; only OnMouseDown clears it again.
    if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent))
      isOutOfControl = true;
  }

  IEnumerator coroutineListener(){
    while (true) {
      if(tween.IsPlaying){
        yield return null;
      }else{
        StopCoroutine("coroutineListener");
        buy();
        break;
      }
    }
  }

  IEnumerator tweenInListener(){
    while (true) {
      // Polls once per frame; the branch below runs on the first frame tween_in is no longer
      // playing.
      if(tween_in.IsPlaying){
        yield return null;
      }else{
        StopCoroutine("tweenInListener");
        if(!isMouseDown){
          tween_out.Play ();
          StartCoroutine (tweenOutListener ());
        }else{
          StartCoroutine (isMouseDownListener());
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
        buy();
        break;
      }
    }
  }
  
  IEnumerator isMouseDownListener(){
    while (true) {
      if(isMouseDown){
        // Leaving this way plays tween_out and unregisters the control without starting
        // tweenOutListener, so no purchase follows.
        if(isOutOfControl){
          tween_out.Play();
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
  
  private void buy()
  {
    // Removes the control registered in OnMouseDown; a return value above zero cancels the
    // purchase before any sound or shop call.
    if(multi_touch_manager.Instance.remove(_this) > 0)
      return;

    if (GameConfig.IsCanPlaySound)
      clip.Play ();

    int result = (int)ShopControl.buySkill (MyGameSkill.GameSkillIndex.GAME_SKILL_green);
    // Result 1 shows nomoneyPanel, while 2 and 3 are only logged. Result 0 reloads gold into the
    // three coin labels and the green skill count from ShopControl, then plays success unless it
    // is already running.
    if (result == 1) {
      nomoneyPanel.Show ();
    } else if (result == 2) {
      Debug.Log ("skill not enough");
    } else if (result == 3) {
      Debug.Log ("don't know why, but fail");
    } else if (result == 0) {
      if (globalCoin != null) {
        globalCoin.Text = ShopControl.getGameGold ().ToString ();
      }
      shopCoin.Text = ShopControl.getGameGold ().ToString ();
      chargeCoin.Text = ShopControl.getGameGold ().ToString ();
      greenSkillCount.Text = ShopControl.getGameSkillNum (MyGameSkill.GameSkillIndex.GAME_SKILL_green).ToString ();
      if (!success.IsPlaying) {
        success.Play ();
      }
    }
  }
}
