/*
 * Base for the in-app purchase back ends. It turns an item index 0–2 into a paycode and passes it
 * to the Android activity's IAPShoppingItem method through JNI. When the purchase comes back, it
 * turns the returned paycode into the index again. It also copies a single on/off flag into
 * GameConfig's music and sound states. The Android calls run only when the platform is Android,
 * and JNI exceptions are logged rather than rethrown. Subclasses override moreGame, gameExit and
 * setMusicEnabled.
 */
using UnityEngine;

public abstract class IAPShoppingBase 
{
	protected IAPShoppingBase(){}
	
	/// <summary>
	/// The order matters: the position in this table is the item index used by IAPShoppingItem and
	/// returned by IAPShoppingSucc.
	/// </summary>
	private static string[] Paycodes = new string[3]{"001","002","003"};
	


	public void IAPShoppingAndroidItem(string paycode_)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// A null or empty paycode does nothing. This is how an unknown index from
			// IAPShoppingItem ends without any JNI call.
			if(!string.IsNullOrEmpty(paycode_))
			{
				try
				{
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							jo.Call("IAPShoppingItem", paycode_);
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
	
	public virtual void IAPShoppingItem(int item_)
	{
		string paycode_ = null;
		switch(item_)
		{
		case 0: 
			paycode_ = Paycodes[0];
			break;
		case 1: 
			paycode_ = Paycodes[1];
			break;
		case 2: 
			paycode_ = Paycodes[2];
			break;
		default:
			// An unknown index only logs a warning; paycode_ stays null, and the call below then
			// does nothing.
			Debug.LogWarning("IAPShoppingItem>>>   item:" + item_);
			break;
		}
		IAPShoppingAndroidItem(paycode_);
	}
	
	/// <summary>
	/// Does the reverse of IAPShoppingItem: "002" gives 1. An unknown code logs a warning and gives
	/// -1. Null or empty gives -1 with no warning.
	/// </summary>
	public virtual int IAPShoppingSucc(string str_)
	{
		if(!string.IsNullOrEmpty(str_))
		{
			if(str_.Equals(Paycodes[0]))
			{
				return 0;
			}
			else if(str_.Equals(Paycodes[1]))
			{
				return 1;
			}
			else if(str_.Equals(Paycodes[2]))
			{
				return 2;
			}
			else
			{
				Debug.LogWarning("IAPShoppingSucc>>>   str:" + str_);
			}
		}
		return -1;
	}
	
	public virtual string IAPShoppingFail(string str_)
	{
		Debug.LogWarning("IAPShoppingFail>>>   str:" + str_);
		return str_;
	}
	
	public void isMusicEnabled(bool isEnabled_)
	{
		
		// A single flag sets both music and sound, stored as 1 for on and 0 for off.
		int si_t = isEnabled_?1:0;
		GameConfig.setMusicState(si_t);
		GameConfig.setSoundState(si_t);
	}

	public virtual void setMusicEnabled()
	{
		GameConfig.getMusicState();
		GameConfig.getSoundState();
	}
	
	//更多游戏
	public virtual void moreGame()
	{
	}
	//退出游戏
	public virtual bool gameExit()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						jo.Call("gameexit");
					}
				}
				
				// Returns true only when the Android call finished without throwing; every other
				// path returns false.
				return true;
			}
			catch (System.Exception e)
			{
				string tsdebug = e.ToString();
				Debug.Log(tsdebug);
			}
		}
		
		return false;
	}
}
