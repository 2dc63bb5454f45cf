/*
 * Holds the game's fixed build constants, and on Awake loads or creates a device ID that other
 * scripts read through ConfigDeviceID. The ID is saved under one key, so it is created on the
 * first run and reused on every later run. IsLogicEnd turns true once the ID is set, and
 * GameJustOpen waits for this flag before it shows the main objects.
 */
using UnityEngine;
using System;
using Dalnero.Platform;

public class GameConfigInfo : MonoBehaviour {
  /// <summary>
  /// GameVer compares this number with the server's minVer and maxVer to choose the update state.
  /// </summary>
  public const int ConfigGameVer = 1;
  public const string ConfigChannelID = "mmsd";
  public const string ConfigGameName = "fangkuaiyu";
  public const string ConfigGameID = "cubefish";
  public const string ConfigVersionURL = "http://newgameserver.gamehost.example/game/ver/cubefish/mmsd.json";
  public const string ConfigBackDataServer = "http://www.gamehost.example/LogInputPf/httpServer";
  public const string ConfigTargetDevice = "android";
  public const string ConfigDataFileName = "crydaserandroidmmsd.op";

  //游戏更新的网址。
  public const string ConfigDownloadURL = "http://sdk.gamehost.example/fish/";
  private static bool isLogicEnd;

  private static string configDownloadGameURL; //此为本渠道的网址。

	// Use this for initialization
	void Start () {
	
	}

  private static string configDeviceID = "userDeviceID";

  public static bool IsLogicEnd {
    get { return isLogicEnd; }
  }



  public static string ConfigDownloadGameURL {
    get { return configDownloadGameURL; }
    set { configDownloadGameURL = value; }
  }

  public static string ConfigDeviceID {
    get { return configDeviceID; }
  }

  void Awake() {
    string tkey = "userDeviceIDKey";
    string deviceid = SaveUserData.ReadString(tkey);
    if (string.IsNullOrEmpty(deviceid)) {
      deviceid = creatConfigDeviceID();
      SaveUserData.SaveString(tkey, deviceid);
    }

    configDeviceID = deviceid;

    isLogicEnd = true;
  }

  public static void iosSetConfigDeviceID(string str_dev) {
    Debug.LogWarning("you cannot set configdeviceid!!!  " );
  }


  string creatConfigDeviceID() {
    // The timestamp has 21 digits, and a random number from 0 to 9999999 is appended to it, so the
    // ID is 22 to 28 digits long.
    string str = System.DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
    return str + UnityEngine.Random.Range(0, 10000000);
  }
}
