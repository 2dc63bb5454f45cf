/*
 * Decides whether the game must, may or need not update by comparing ConfigGameVer with a version
 * range fetched from the server. With a network, the fetch runs as a coroutine from Start, saves
 * the state it finds and then sets IsLogicEnd. Without a network, the state saved on an earlier
 * run is loaded instead.
 */
using Dalnero.Platform;
using UnityEngine;
using System.Collections;
using LitJson;

//用于检查游戏是否需要更新的脚本。

public class GameVer : MonoBehaviour {
  private int _ver;
  private WWW www;

  private string _url;

  private static bool isLogicEnd;

  private static GameVerState verState;

  private static string key_saveLastVer = "keylastgamever";

  public static bool IsLogicEnd {
    get {
      return isLogicEnd;
    }
  }

  public string Url {
    get { return _url; }
  }

  void Awake() {
    _ver = GameConfigInfo.ConfigGameVer;
  }

  

	void Start () {
    bool isNetworkCon = GameJustOpen.isNetworkConnection();
    if (isNetworkCon) {
      StartCoroutine(updataServerVerState());
    }
    else {
      verState = (GameVerState)SaveUserData.ReadInt(key_saveLastVer, (int)GameVerState.VER_STATE_OFFLine);
      isLogicEnd = true;
    }
	}

  public static GameVerState VerState {
    get {
      return verState;
    }
  }

  IEnumerator updataServerVerState() {
    www = new WWW(GameConfigInfo.ConfigVersionURL);

    yield return www;

    if (www.isDone) {
      if (www.error != null && www.error.Length > 0) {
        Debug.LogWarning("error is :" + www.error);
        // A failed request gives the offline state, which is saved like any other result.
        verState = GameVerState.VER_STATE_OFFLine;
      } else {
        Debug.Log(www.text);
        try {
          var json = JsonMapper.ToObject(www.text);

          var minVer = (int)json["minVer"];
          var maxVer = (int)json["maxVer"];

          _url = (string)json["androidUrl"];
          // Example: with minVer 2 and maxVer 3, version 1 must update, version 2 may update, and
          // version 3 or higher has no update.
          if (_ver < minVer) {
            verState = GameVerState.VER_STATE_BiXuGengXin;
          } else if (_ver >= minVer && _ver < maxVer) {
            verState = GameVerState.VER_STATE_YouGengXin;
          } else {
            verState = GameVerState.VER_STATE_WuGengXin;
          }
        } catch (System.Exception) {
          // A reply that is not the expected JSON counts as a failed request.
          verState = GameVerState.VER_STATE_OFFLine;
        }
      }

      Debug.Log("verState:  " + verState);

      SaveUserData.SaveInt(key_saveLastVer, (int)verState);

      isLogicEnd = true;
    }
  }
}
