/*
 * IAP back end that ShopControl creates. On Android, its setMusicEnabled asks the current activity
 * for IAPIsMusicEnabled and applies the answer to both music and sound through isMusicEnabled.
 */
using UnityEngine;

public class IAPShoppingMMHE : IAPShoppingBase 
{
	
	public IAPShoppingMMHE(){}

	public override void setMusicEnabled()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						int isenable_t = jo.Call<int>("IAPIsMusicEnabled", "");
						// Only 1 counts as enabled; any other returned value turns music and sound
						// off.
						if(isenable_t == 1)
						{
							isMusicEnabled(true);
						}
						else
						{
							isMusicEnabled(false);
						}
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
