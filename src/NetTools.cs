/*
 * Gives two reachability checks. isNetworkConnectionCur reads the live state on every call, while
 * isNetworkConnection also logs the state and keeps the answer in a static field.
 */
using UnityEngine;

/// <summary>
/// 判断是否有网。
/// </summary>

public class NetTools {

  /// <summary>
  /// Carrier data and a local network both count as connected; any other value counts as not
  /// connected.
  /// </summary>
  public static bool isNetworkConnectionCur() {
    NetworkReachability internetReachability = Application.internetReachability;
    switch (internetReachability) {
      case NetworkReachability.NotReachable:
        return false;
      case NetworkReachability.ReachableViaCarrierDataNetwork:
        return true;
      case NetworkReachability.ReachableViaLocalAreaNetwork:
        return true;
      default:
        return false;
    }
  }


  private static bool isNetworkConnection_t = false;

  public static bool isNetworkConnection() {
    if (lastNetState_my != -1) {
      return isNetworkConnection_t;
    }

    NetworkReachability internetReachability = Application.internetReachability;
    // The result is stored before it is returned, so isNetworkConnection_t always holds the last
    // evaluated answer.
    switch (internetReachability) {
      case NetworkReachability.NotReachable:
        isNetworkConnection_t = false;
        Debug.Log("网络未连接");
        break;
      case NetworkReachability.ReachableViaCarrierDataNetwork:
        isNetworkConnection_t = true;
        Debug.Log("网络通过运营商连接");
        break;
      case NetworkReachability.ReachableViaLocalAreaNetwork:
        isNetworkConnection_t = true;
        Debug.Log("网络通过无线或有线连接");
        break;
      default:
        isNetworkConnection_t = false;
        Debug.Log("网络：" + Application.internetReachability);
        break;
    }

   

    return isNetworkConnection_t;
  }

  private static int lastNetState_my = -1;
}
