/*
 * Tracks play time in the foreground and sends it to the statistics server. It sends one basic
 * report per launch, plus one report per purchase, each as an @-joined string. Every 20 seconds
 * the time since the last checkpoint is added to curGameTime and saved. On the next start, this
 * saved length is added to the all-time total and sent. Pausing takes one final checkpoint and
 * stops the timer, and resuming restarts it from the current time, so paused time is not counted.
 */
using UnityEngine;

/// <summary>
/// 专门处理后台数据。
/// </summary>
public class BackDataControl : MonoBehaviour {

  private float lastGameTime;//最后一次操作的总游戏时间。
  private float lastGameLength;//最后一次操作的总游戏时间。
  private float curGameTime;//游戏的当前时间。

  ///游戏有进入游戏、结束游戏等情况。
  private bool isSendBackData;//用于标志后台数据。


  private string saveKey_lastGameLength = "lastgametime";
  private string saveKey_allGameTime = "allgametime";
  private string saveKey_lastOpenGameTime = "lastOpenGameTime";

  private bool isGetTime() {
    return true;
  }

  private string getCurTime() {
    return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
  }

  void Awake() {
  }

  void OnApplicationPause(bool pauseStatus) {
    if (pauseStatus == true) {
      CancelInvoke("gameTimeLogic");
      gameTimeLogic();

    } else {
      lastGameTime = Time.realtimeSinceStartup;
      InvokeRepeating("gameTimeLogic", 5, 20);
    }

  }

  void Start() {
    //每次游戏启动后，如果上次游戏退系统自动推出了则记录。。
    lastGameLength = Dalnero.Platform.SaveUserData.ReadFloat(saveKey_lastGameLength, 0);
    // Cleared right after it is read, so that each session's length is added to the all-time total
    // only once.
    Dalnero.Platform.SaveUserData.SaveFloat(saveKey_lastGameLength, 0);

    float readAllGameTime = Dalnero.Platform.SaveUserData.ReadFloat(saveKey_allGameTime, 0);
    if (readAllGameTime < 0) { readAllGameTime = 0; }
    float allgameTime = readAllGameTime + lastGameLength;
    Dalnero.Platform.SaveUserData.SaveFloat(saveKey_allGameTime, allgameTime);

    lastGameTime = Time.realtimeSinceStartup;

    // 游戏时间计时器。。。
    InvokeRepeating("gameTimeLogic", 5, 20);

    // 后台数据处理。
    InvokeRepeating("sendBackData", 5, 10);


    Dalnero.Platform.SaveUserData.SaveString(saveKey_lastOpenGameTime,
      System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

    string savedOpenGameTime = Dalnero.Platform.SaveUserData.ReadString(saveKey_lastOpenGameTime);

  }

  void gameTimeLogic() {

    float lastCurGameTime = curGameTime;
    if (lastCurGameTime < 0) {
      lastCurGameTime = 0;
    }

    float now = Time.realtimeSinceStartup;
    float dv = now - lastGameTime;
    lastGameTime = now;
    // Example: curGameTime is 40 with the checkpoint at 100 s; at 120 s this gives 60, which
    // replaces the saved session length.
    curGameTime = lastCurGameTime + dv;

    Dalnero.Platform.SaveUserData.SaveFloat(saveKey_lastGameLength, curGameTime);
  }


  void sendBackData() {

    string gameid = GameConfigInfo.ConfigGameName;

    if (string.IsNullOrEmpty(gameid)) { return; }

    if (isGetTime() == false) { return; }

    // Sends the previous session's length cut to whole seconds, so 61.9 becomes 61.
    string p1 = string.Empty + (int)lastGameLength;
    string p2 = GameConfigInfo.ConfigDeviceID; 
    string p3 = GameConfigInfo.ConfigChannelID;
    string p4 = GameConfigInfo.ConfigTargetDevice;
    string p5 = getCurTime();

    // The result has the form BasicData@game@seconds@device@channel@target@time.
    string post3_data = "BasicData" + "@" + gameid + "@" + p1 + "@" + p2 + "@" + p3 + "@" + p4 + "@" + p5;


    if (isSendBackData == false) {
      Dalnero.Platform.MyHttpControl.share().sendAsyncHttpFull(GameConfigInfo.ConfigBackDataServer, post3_data, callbackBasicData);
      isSendBackData = true;
    }

    // The repeating call is cancelled after its first run, and isSendBackData keeps the basic
    // report to one per component.
    CancelInvoke("sendBackData");
  }

  public static void sendIAP(string item_t){
    string gameid = GameConfigInfo.ConfigGameName;
    if (string.IsNullOrEmpty(gameid)) { return; }

    string curTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

    //游戏名，其他信息。。。
    string post3_data = "IAP" + "@" + gameid + "@" + item_t + "@" + curTime;

    // The item string is sent as given, in the form IAP@game@item@time, and the reply is only
    // logged.
    Dalnero.Platform.MyHttpControl.share().sendAsyncHttpFull(GameConfigInfo.ConfigBackDataServer, post3_data, callbackIAP);
  }

  private void callbackBasicData(string str) {
    if (str != null) {
      
    }
  }

  private static void callbackIAP(string str) {
    if (str != null) {
      Debug.Log(str);
    }
  }
}
