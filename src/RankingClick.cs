/*
 * Opens the leaderboard or the naming panel after this button's animation. A click on tween or the
 * press sequence of tween_in and tween_out both end in open. open checks multi_touch_manager and
 * shows mask. When PlayerPrefs holds "player_name", it submits the high score and loads the
 * ranking into spanel. Otherwise it shows naming.
 */
using com.dalnero.fishandblock;
using UnityEngine;
using System.Collections;

public class RankingClick : MonoBehaviour {
  public dfTweenGroup tween;
  public dfPanel mask;
  public dfPanel ranking;
  public dfPanel naming;
  public dfScrollPanel spanel;
  /// <summary>
  /// spanel, oddPanel and evenPanel get no fallback in Start and are passed directly to
  /// Utils.getRanking.
  /// </summary>
  public dfPanel oddPanel, evenPanel;

  private bool isMouseDown = false;
  
  public dfTweenVector2 tween_in;
  public dfTweenVector2 tween_out;
  
  public AudioSource clip;

  private bool isOutOfControl = false;
  private dfControl _this;

  // Use this for initialization
  void Start () {
    if (tween == null) {
      tween = this.GetComponent<dfTweenGroup> ();
    }
    
    if (ranking == null) {
      ranking = this.GetComponent<dfPanel> ();
    }

    if (mask == null) {
      mask = this.GetComponent<dfPanel> ();
    }

    if (naming == null) {
      naming = this.GetComponent<dfPanel> ();
    }
  }
  
  // Update is called once per frame
  void Update () {
  }
  
  public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
    if (tween.IsPlaying)
      return;
    
    tween.Play();
    StartCoroutine (castWhenTweenOver());
  }
  
  public IEnumerator castWhenTweenOver(){
    while (true) {
      if(tween.IsPlaying){
        yield return null;
      }else{
        StopCoroutine("castWhenTweenOver");
        open();
        break;
      }
    }
  }
  
  public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent) {
    isMouseDown = true;
    // Set before the guard, so a press during a running tween still updates the state the
    // coroutines poll.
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
    if (isMouseDown && !Utils.isOutOfControl(control, mouseEvent))
      isOutOfControl = true;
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
        open();
        break;
      }
    }
  }
  
  IEnumerator isMouseDownListener(){
    while (true) {
      if(isMouseDown){
        // Cancelling here plays tween_out and unregisters the control, and open is never called.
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

  private void open(){
    // Removes the control registered in OnMouseDown; a count above zero returns before any panel
    // is shown.
    if(multi_touch_manager.Instance.remove(_this) > 0)
      return;

    if (GameConfig.IsCanPlaySound)
      clip.Play();
    // Bringing mask to the front first and then ranking or naming places the chosen panel above
    // the mask.
    mask.BringToFront ();
    mask.Show ();
    if (PlayerPrefs.HasKey ("player_name")) {
      ranking.BringToFront ();
      ranking.Show ();
      // The callback ignores the submit response and requests the ranking for this device, so the
      // list loads only after the score submission returns.
      Utils.submitWithCallback (Utils.getDeviceId (), GameConfig.getPlayername (), GameConfig.getHighScore ().ToString (), json => Utils.getRanking (Utils.getDeviceId (), spanel, oddPanel, evenPanel));
    } else {
      naming.BringToFront ();
      naming.Show();
    }
  }
}
