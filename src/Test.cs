/*
 * Holds Android test calls and file helpers. Two methods start activity methods on the current
 * Android activity. A coroutine captures a screenshot and polls until the file appears. Static
 * helpers build paths under persistentDataPath and check whether a file exists there.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Dalnero.Platform;

public class Test : MonoBehaviour {
  public const string STATISTIC_SCREENSHOT = "statistic.png";

  private static float xValue = 0f;

  string fromAndroid_str = string.Empty;

  string excep_str;

  void asdf(){

  }

	// Update is called once per frame
	void Update () {
	}

  string imagefile;


  void functionAndroid0() {
    try {
      using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
          jo.Call("StartActivity0", "0");
        }
      }
    } catch (Exception e) {
      //返回来的字符串
      string mystr = e.ToString();
      Debug.Log(mystr);
      excep_str = mystr;
    }
  }
  void functionAndroid1() {
    try {
      using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
          jo.Call("StartActivity1", "1");
        }
      }
    } catch (Exception e) {
      //返回来的字符串
      string mystr = e.ToString();
      Debug.Log(mystr);
      excep_str = mystr;
    }
  }

  private IEnumerator ShareScreenShotToWeibo(int platform) {

    // The file of an earlier capture is removed first, so that only this capture ends the wait.
    File.Delete(GetDefaultFilePath() + STATISTIC_SCREENSHOT);
    Application.CaptureScreenshot(STATISTIC_SCREENSHOT);

    // Polls every 0.05 seconds until the screenshot exists under GetDefaultFilePath, because the
    // capture finishes after the call returns.
    while (!IsFileExist(STATISTIC_SCREENSHOT)) {
      yield return new WaitForSeconds(0.05f);
    }
  }

  void messgae(string str) {
    // Appends rather than replaces, so every string received builds up in fromAndroid_str.
    fromAndroid_str += str;
  }



  /// <summary>
  /// 获取用于缓存的(默认的)本地缓存路径。
  /// </summary>
  /// <returns></returns>
  public static string GetDefaultFilePath() {
    return Application.persistentDataPath + "/";
  }

  public static bool IsFileExist(string name) {
    return IsFileExistByPath(GetDefaultFilePath() + name);
  }

  public static bool IsFileExistByPath(string path) {
    FileInfo fileinfo = new FileInfo(path);
    // A missing file returns false instead of throwing.
    if (fileinfo == null || fileinfo.Exists == false) {
      return false;
    }
    return true;
  }
}
