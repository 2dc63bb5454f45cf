/*
 * Keeps one reachable ad controller and stores a result callback when an ad is requested. When
 * native code reports the result, it turns the code into an ADCallbackType and adds the ad reward
 * to the saved gold for a completed ad. It then calls the stored callback once. share returns the
 * instance set in Awake, so it is null until such an object has woken.
 */
using UnityEngine;

//用于控制广告。

//如果是积木游戏的话，就在游戏进入时播放广告就可以了。
//但其他游戏在暂停时需要断电广告，这里使用的unity的广告，但其会停靠，。。




public class MyADControl : MonoBehaviour {

  public delegate void delegateADControlCallBack(ADCallbackType type_);

  /// <summary>
  /// The order matters, because the callback casts the number it receives straight to this enum: 0
  /// is noopen, 1 is close, 2 is completed and 3 is diddownload.
  /// </summary>
  public enum ADCallbackType {
    callback_type_noopen, //无法打开广告
    callback_type_close,  //关闭广告
    callback_type_completed, //播放广告完成，给予奖励
    callback_type_diddownload,  //视频被禁止关闭了。
  };

  /// <summary>
  /// 标志是否正在播放广告，听不打开到关闭的时间段，此时Time.timeScale = 0;
  /// </summary>
  private bool isCanShow;//判断是否播放完成，外部不能同时调用两次广告。

  private delegateADControlCallBack playADCallback;

  private static MyADControl instanceMyADControl;

  public static MyADControl share() {
    return instanceMyADControl;
  }

  void Awake() {
    instanceMyADControl = this;
  }

  /// <summary>
  /// 判断是否为具有联合广告的方案中，安卓播开屎广告情况时值为true，因为它回调过慢。
  /// </summary>
  /// <returns></returns>
  public bool isMergeAD() {
    return false;
  }


  //判断是否能够播放广告
  public bool isCanPlayAD() {
    return false;
  }

  /// <summary>
  /// 播放广告,播放完成后进入正常游戏,可以无条件播放。
  /// 此方法只可被调用一次。
  /// </summary>
  public void playAD() {

    playADCallback = null;
  }

  /// <summary>
  /// 播放广告，有播放结果回调。
  /// 调用方式必须是有间隔的！！！！
  /// </summary>
  /// <param name="callback_t"></param>
  public void playAD(delegateADControlCallBack callback_t) {
    playADCallback = callback_t;
  }

  ///ios使用的回调代码，
  /// <summary>
  /// ios回调广告，分成两类，一类是唯一回调，也就是在截屏时回调1次，另一类是在unity.resume时回调，
  /// </summary>
  /// <param name="str_"></param>
  private void FunctionIOSADCallback(string str_) {
    ADCallbackType callbackType = ADCallbackType.callback_type_noopen;
    if (string.IsNullOrEmpty(str_) == false) {
      int callbackCode = 0;
      try {
        callbackCode = System.Convert.ToInt32(str_);
      } catch (System.Exception ex) {
        Debug.Log(str_ + "  " + ex);
      }
      // A string that cannot be parsed leaves callbackCode at 0, which gives callback_type_noopen.
      // The string "2" gives callback_type_completed and pays the reward.
      callbackType = (ADCallbackType)callbackCode;
      if (callbackType == ADCallbackType.callback_type_completed
        || callbackType == ADCallbackType.callback_type_diddownload) {
        int nowReward = ShopControl.AdShowRewardGold.readDataEncrypt();
        ShopControl.GameGold.addData(nowReward);
        ShopControl.saveGameMoney();
        Dalnero.Platform.CEventProxy.Fire(Dalnero.Platform.EventKeys.event_key_gamedatachange_gold);
      }
    }
    if (playADCallback != null) {
      playADCallback(callbackType);
    }

    // Cleared after each result, so one request gets at most one callback.
    playADCallback = null;
  }

  void Start() {

  }
  // Update is called once per frame
  void Update() {

  }
}
