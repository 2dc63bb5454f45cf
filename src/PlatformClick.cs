/*
 * Plays a tween when clicked and, once it stops, calls open, which only logs a message.
 */
using UnityEngine;
using System.Collections;

public class PlatformClick : MonoBehaviour {
  public dfTweenGroup tween;
  public dfPanel mask;
  public dfPanel platform;
  
  // Use this for initialization
  void Start () {
    if (tween == null) {
      tween = this.GetComponent<dfTweenGroup> ();
    }

    if (platform == null) {
      platform = this.GetComponent<dfPanel> ();
    }
    if (mask == null) {
      mask = this.GetComponent<dfPanel> ();
    }
  }
  
  // Update is called once per frame
  void Update () {
  }
  
  public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
    // Clicks during the animation are ignored, so they start no extra coroutine.
    if (tween.IsPlaying)
      return;
    
    tween.Play();
    StartCoroutine (castWhenTweenOver());
  }
  
  public IEnumerator castWhenTweenOver(){
    while (true) {
      // Polls once per frame until the tween group stops, then calls open and ends.
      if(tween.IsPlaying){
        yield return null;
      }else{
        StopCoroutine("castWhenTweenOver");
        open();
        break;
      }
    }
  }

  private void open(){
    Debug.Log ("will open platform window");
  }
}
