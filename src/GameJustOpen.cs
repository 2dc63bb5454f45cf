/*
 * Holds the opening screen until the shop data, login, device ID and version check all report
 * done. It then activates the main object, hides itself, and fires the game-just-opened event
 * once. It also gives a cached network check, which GameVer calls from Start.
 */
using Dalnero.Platform;
using UnityEngine;

//游戏第一次进入的逻辑处理。

public class GameJustOpen : MonoBehaviour {

  public GameObject needAllDataObject;

  private bool isBreak;

  private static bool isUpdataEnd = false;

  public static bool IsUpdataEnd {
    get { return isUpdataEnd; }
  }

  private static bool isNetworkConnection_t = false;

	void Start () {
    isBreak = true;
	}
  

  public static bool isNetworkConnection() {
    NetworkReachability internetReachability = Application.internetReachability;
    int lastState = (int)internetReachability;
    // The last answer is reused while the reachability value stays the same. lastNetState_my
    // starts at -1, which no state equals, so the first call always evaluates.
    if (lastState == lastNetState_my) {
      return isNetworkConnection_t;
    }

    lastNetState_my = (int)(internetReachability);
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


  void Update() {
    if (isBreak) {
      if (DownloadShopData.IsLogicEnd && MyContinuousLoginControl.IsLoginEnd 
        && GameConfigInfo.IsLogicEnd && GameVer.IsLogicEnd) {

          needAllDataObject.SetActive(true);
          this.gameObject.SetActive(false);

          isUpdataEnd = true;

          CEventProxy.Fire(EventKeys.event_key_gameJustOpen);

          // Cleared so that the swap and the event happen only once, even if this object is
          // activated again later.
          isBreak = false;
      }
    }
  }

}
