/*
 * Handles a reward button on the daily-reward stand, whose claim state is held in its dfButton
 * BackgroundSprite. Holding a press over a claimable button shows a tip with that day's reward
 * from MyContinuousLoginControl.showReward, and releasing hides it. Clicking a claimable button
 * takes the current reward, fills and shows getRewardContainer, and switches this button and a
 * second "reward" button to new sprites. showTip and fillReward write the same JSON fields into
 * the count labels of a panel's coin and skill children.
 */
using UnityEngine;

// 用于领奖台
public class GetReward : MonoBehaviour {
  public dfPanel tip;

  // 获取奖励界面显示数据
  public dfPanel getRewardContainer;
  
  private float startTime;
  private float hoverTime;
  private bool isShowUp = false;
  
  public AudioSource rewardAudioSource;

  private dfButton reward2;
  // Use this for initialization
  void Start () {
    if (tip == null) {
      tip = this.GetComponent<dfPanel> ();
    }

    if (getRewardContainer == null) {
      getRewardContainer = this.GetComponent<dfPanel> ();
    }

    if (getRewardContainer != null) {
      // Walks from the scene root through "container" to "reward" to find the second button, whose
      // sprite and heart_beat tween are changed after a claim.
      reward2 = getRewardContainer.transform.root.transform.FindChild("container").transform.FindChild("reward").GetComponent<dfButton>();
    }
  }
  
  // Update is called once per frame
  void Update () {
  }
  
  public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
    // The sprite name works as the claim state: "button_dayprice_1" is claimable,
    // "button_dayprice_2" is already claimed, and any other sprite ignores the click.
    if ("button_dayprice_2".Equals (this.GetComponent<dfButton> ().BackgroundSprite)) {
      return;
    } else if ("button_dayprice_1".Equals (this.GetComponent<dfButton> ().BackgroundSprite)) {
      dfPanel panelGetReward = getRewardContainer.transform.FindChild ("get_reward").GetComponent<dfPanel> ();

      // 是否能领奖励
      JSONObject reward = MyContinuousLoginControl.prizeCurrentReward ();
      Debug.Log (reward);
      // A null reward stops here, before the sound plays or any sprite changes, so the button
      // stays claimable.
      if (reward == null) {
        return;
      }

      if(GameConfig.IsCanPlaySound)
        rewardAudioSource.Play ();

      fillReward (reward, panelGetReward);
      getRewardContainer.Show ();
      this.GetComponent<dfButton>().GetComponent<dfTweenVector2>().Stop();
      // Switching to "button_dayprice_2" makes later clicks return at the first check and stops
      // OnMouseHover from showing the tip.
      this.GetComponent<dfButton>().BackgroundSprite = "button_dayprice_2";
      this.GetComponent<dfButton>().Size = new Vector2 (204, 234);
      reward2.BackgroundSprite = "button_dayprice_4";
      dfTweenVector2[] tweens = reward2.GetComponents<dfTweenVector2>();
      for (int i = 0; i < tweens.Length; i++) {
        if(tweens[i].TweenName.Equals("heart_beat")){
          tweens[i].Stop();
        }
      }
    } else {
      return;
    }
  }
  
  public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent) {
    startTime = Time.realtimeSinceStartup;
  }

  public void OnMouseHover(dfControl control, dfMouseEventArgs mouseEvent) {
    // startTime is 0 until a press starts and is cleared again once the tip is shown, so the tip
    // is filled at most once per press.
    if (tip.IsVisible || startTime == 0)
      return;
    
    if(!"button_dayprice_1".Equals(this.GetComponent<dfButton>().BackgroundSprite))
      return;
    
    hoverTime = Time.realtimeSinceStartup;
    // The hover must come more than 0.05 seconds of real time after the press; a hover at 10.03 s
    // after a press at 10.00 s is ignored.
    if (hoverTime - startTime > 0.05f) {
      // The day comes from the last character of the GameObject name, which must be a digit or
      // int.Parse throws; a name ending in "3" gives dayIndex 2.
      int dayIndex = int.Parse (this.name.Substring (this.name.Length - 1, 1))-1;
      JSONObject reward = MyContinuousLoginControl.showReward (dayIndex);
      if (reward == null) {
        return;
      }
      showTip (reward);
      startTime = 0;
      hoverTime = 0;
    }
  }
  
  public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent) {
    startTime = 0;
    hoverTime = 0;
    tip.Hide ();
  }

  // 显示奖励
  private void showTip(JSONObject json){
    // Each field present in the JSON overwrites the matching count label with its JSON text, and
    // an absent field leaves that label as it was. gold maps to coin, item2 to blue_skill, item1
    // to green_skill and item3 to yellow_skill.
    JSONObject goldObect = json.GetField ("gold");
    JSONObject item2 = json.GetField ("item2");
    JSONObject item1 = json.GetField ("item1");
    JSONObject item3 = json.GetField ("item3");
    if (goldObect != null) {
      dfLabel gold = tip.transform.FindChild ("coin").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      gold.Text = goldObect.ToString ();
    }
    if (item2 != null) {
      dfLabel blueItem = tip.transform.FindChild ("blue_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      blueItem.Text = item2.ToString ();
    }
    if (item1 != null) {
      dfLabel greenItem = tip.transform.FindChild ("green_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      greenItem.Text = item1.ToString ();
    }
    if (item3 != null) {
      dfLabel yellowItem = tip.transform.FindChild ("yellow_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      yellowItem.Text = item3.ToString ();
    }

    tip.Show ();
  }

  private void fillReward(JSONObject data, dfPanel reward){
    // Uses the same field-to-child mapping as showTip but does not show the panel itself; OnClick
    // shows getRewardContainer right after this call.
    JSONObject goldObect = data.GetField ("gold");
    JSONObject item2 = data.GetField ("item2");
    JSONObject item1 = data.GetField ("item1");
    JSONObject item3 = data.GetField ("item3");
    if (goldObect != null) {
      dfLabel gold = reward.transform.FindChild ("coin").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      gold.Text = goldObect.ToString ();
    }
    if (item2 != null) {
      dfLabel blueItem = reward.transform.FindChild ("blue_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      blueItem.Text = item2.ToString ();
    }
    if (item1 != null) {
      dfLabel greenItem = reward.transform.FindChild ("green_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      greenItem.Text = item1.ToString ();
    }
    if (item3 != null) {
      dfLabel yellowItem = reward.transform.FindChild ("yellow_skill").GetComponent<dfPanel> ().transform.FindChild ("count").GetComponent<dfLabel> ();
      yellowItem.Text = item3.ToString ();
    }
  }
}
