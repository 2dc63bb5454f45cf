/*
 * Keeps game settings and records in PlayerPrefs under fixed keys, and each setter writes and
 * saves at once. The sound and music getters and setters also copy the stored flag into a static
 * bool, which the IsCanPlay properties return without reading storage. Those bools start false, so
 * a get or set call must run first in each session; other scripts read IsCanPlaySound before
 * playing click sounds.
 */
using UnityEngine;
using com.dalnero.fishandblock;
/// <summary>
/// 用于存储与游戏设置有关的键值对信息，比如声音开关，音乐开关等
/// 应该注意的是，如果同一个键值被在多个地方赋值，应该注意数据请求和数据存储接口要在统一的地方
/// 
/// 此外，要注意到，此处的本地数据搜索速度很快，所以可以以更新频率高的数据多次搜索使用，避免声明大量的值类型变量进行存储
/// 比如此例中声音设置和音乐设置可以随时进行修改，而玩家高分记录可以在游戏开始时或者game over时更新，
/// 这样就可以经常更新，避免了bug，也可以减少存储消耗
/// 
/// 同样注意到启动时候判定数据默认值以及加载的时候如何战胜冷启动（变量值为空）
/// </summary>

public static class GameConfig {
	private static bool isCanPlaySound;
	private static bool isCanPlayMusic;
	//声音开关:启动，关闭
	public static void setSoundState(int state){
		
		//键值就暂时固定好
		PlayerPrefs.SetInt ("SoundState", state);
		//及时写入
		PlayerPrefs.Save ();
		
		// Any value other than 1, including 0 or a negative number, turns the cached flag off.
		if (state == 1) {
			isCanPlaySound = true;
		} else {
			isCanPlaySound = false;
		}
		
	}
	
	public static int getSoundState(){
		// A missing key yields 1, so on a first launch sound counts as on and the cache becomes
		// true.
		int state = PlayerPrefs.GetInt ("SoundState", 1);
		//说明第一次游戏，赋值初始化之
		if (state == 1) {
			isCanPlaySound = true;	
		} else {
			isCanPlaySound = false;
		}
		return state;
		
	}
	
	/// <summary>
	/// Returns only the cached value; before any getSoundState or setSoundState call in this
	/// session it is false, even if the stored setting is on.
	/// </summary>
	public static bool IsCanPlaySound {
		get {
			return isCanPlaySound;
		}
	}
	
	//音乐开关:启动，关闭
	public static void setMusicState(int state){
		//键值就暂时固定好
		PlayerPrefs.SetInt ("MusicState", state);
		//及时写入
		PlayerPrefs.Save ();
		
		if (state == 1) {
			isCanPlayMusic = true;
		} else {
			isCanPlayMusic = false;
		}
	}
	public static int getMusicState(){
		// Music follows the same rule: a missing key means on.
		int state = PlayerPrefs.GetInt ("MusicState", 1);
		//说明第一次游戏，赋值初始化之
		if (state == 1) {
			isCanPlayMusic = true;	
		} else {
			isCanPlayMusic = false;
		}
		return state;
	}
	
	public static bool IsCanPlayMusic {
		get {
			return isCanPlayMusic;
		}
	}
	
	//记录玩家最高分
	public static void setHighScore(int value){
		PlayerPrefs.SetInt ("HighScore", value);
		PlayerPrefs.Save ();
	}
	public static int getHighScore(){
		return PlayerPrefs.GetInt ("HighScore", 0);
	}
	
	//记录玩家最高出子连击数
	public static void setHighCombo(int value){
		PlayerPrefs.SetInt ("HighCombo", value);
		PlayerPrefs.Save ();
	}
	public static int getHighCombo(){
		return PlayerPrefs.GetInt ("HighCombo", 0);
	}

	//记录新手教程开关
	public static void setTutorial(int value){
		PlayerPrefs.SetInt ("tutorial", value);
		PlayerPrefs.Save ();
	}
	public static int getTutorial(){
		// Gives 0 when nothing has been stored.
		return PlayerPrefs.GetInt ("tutorial", 0);
	}
	//保存玩家起名
	public static void setPlayername(string name){
		PlayerPrefs.SetString ("player_name", name);
		PlayerPrefs.Save ();
	}
	public static string getPlayername(){
		// Gives null, not an empty string, when no name has been saved, so callers must check for
		// null.
		return PlayerPrefs.GetString("player_name", null);
	}
}
