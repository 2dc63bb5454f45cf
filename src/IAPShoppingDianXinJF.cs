/*
 * IAP back end that keeps the base purchase flow and, on Android, opens "more games" by calling
 * MoreGame on the current activity, logging any exception instead of throwing it.
 */
using UnityEngine;

public class IAPShoppingDianXinJF : IAPShoppingBase 
{
	
	public IAPShoppingDianXinJF(){}

	//更多游戏
	public override void moreGame()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						jo.Call("MoreGame");
					}
				}
				
			}
			catch (System.Exception e)
			{
				string tsdebug = e.ToString();
				Debug.Log(tsdebug);
			}
		}
	}
}
