/*
 * Sends calls from the game to the current Android activity and receives callbacks from native
 * code. Purchase results and the sound setting are passed on to ShopControl. The receiving methods
 * are public instance methods that each take one string, which is the shape native code uses to
 * message a Unity object. The iOS and generic send methods have empty bodies.
 */
using UnityEngine;
using System;

//用于调用第三方平台功能。
//仅安卓可用。

public class PlatformFunctionCall : MonoBehaviour
{

    public PlatformFunctionCall()
    { }

    /// <summary>
    /// 统一执行一个不带返回值的方法。
    /// </summary>
    /// <param name="methodname"></param>
    /// <param name="args"></param>
    public static void FunctionUnityToAndroid(string methodname, params object[] args)
    {
        try
        {
            // The activity is looked up again on each call, and the using blocks dispose of both
            // Java references. Any failure, such as running off Android or calling a missing
            // method, is only logged.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call(methodname, args);
                }
            }
        }
        catch (Exception e)
        {
            //返回来的字符串
            string mystr = e.ToString();
            Debug.Log(mystr);
        }
    }

    public static void FunctionUnityToIOS()
    {
    }


    public static void FunctionUnityToPlatform(string methodname, params object[] args)
    {
    }


    /// <summary>
    /// 购买成功。
    /// </summary>
    /// <param name="str_">加密串</param>
    public void IAPShoppingSucc(string str_)
    {
        Debug.Log("succ:  " + str_);
        ShopControl.iapShopEndSucc(str_);
    }

    public void IAPShoppingFail(string str_)
    {
        Debug.Log("fail:  " + str_);
        ShopControl.iapShopEndFail(str_);
    }

    void Start()
    {
    }

    //声音开关，只有ios会用到。。
    public void isMusicEnabled(string str_)
    {
        ShopControl.isMusicEnabled(str_);
    }

    //用于设置configDeviceid.
    public void SetConfigidDeviceID(string str_)
    {
        GameConfigInfo.iosSetConfigDeviceID(str_);
    }

    void Update()
    {
    }
}
