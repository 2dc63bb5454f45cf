/*
 * Loads shop and reward settings at start: with a network connection it requests a file through
 * MyHttpControl and parses it in the callback, otherwise it parses what is already on disk.
 * Parsing decrypts the local game data, overlays each non-null field of the downloaded file's fish
 * section onto it, and stores the result in ShopTextJson and in static encrypted-int lists and
 * flags. IsLogicEnd turns true only after parsing has finished on either path, so other code can
 * wait on it.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnero.Platform;
using LitJson;

public class DownloadShopData : MonoBehaviour {

	private static bool isLogicEnd = false;
	public static bool IsLogicEnd {
		get{
			return isLogicEnd;
		}
	}

	private static bool isUpdataNewData = false;
	public static bool IsUpdataNewData {
		get{
			return isUpdataNewData;
		}
	}

	private static JSONObject shopTextJson;
	public static JSONObject ShopTextJson {
		get{
			return shopTextJson;
		}
	}

	private static MyEncryptInt adShowRewardGold;
	public static MyEncryptInt AdShowRewardGold {
		get {
			return adShowRewardGold;
		}
	}



	private static bool isOpenOFFLineReward = true;
	public static bool IsOpenOFFLineReward {
		get	{
			return isOpenOFFLineReward;
		}
	}


	// 商店  - 金币
	public static  List<MyEncryptInt> rebirthGoldNums;
	/// <summary>
	/// Returns -1 when the list has not been parsed or the index lies outside it, so -1 cannot be
	/// told apart from a stored value of -1.
	/// </summary>
	public static int getRebirthGoldNum(int recount_){
		if (rebirthGoldNums == null) {
			return -1;
		}
		int count_ = rebirthGoldNums.Count;
		if (recount_ < 0 || recount_ >= count_) {
			return -1;
		}
		MyEncryptInt emData = rebirthGoldNums [recount_];
		return emData.readDataEncrypt ();
	}

	public static  List<MyEncryptInt> iapGoldNums;
	/// <summary>
	/// Same lookup rules as getRebirthGoldNum.
	/// </summary>
	public static int getIAPGoldNum(int	si_t){
		if (iapGoldNums == null) {
			return -1;
		}
		int count_ = iapGoldNums.Count;
		if (si_t < 0 || si_t >= count_) {
			return -1;
		}
		MyEncryptInt emData = iapGoldNums [si_t];
		return emData.readDataEncrypt ();
	}

	public static  List<MyEncryptInt> gameSkillDatas;
	public static int getGameSkillData(int	si_t){
		if (gameSkillDatas == null) {
			return -1;
		}
		int count_ = gameSkillDatas.Count;
		if (si_t < 0 || si_t >= count_) {
			return -1;
		}
		MyEncryptInt emData = gameSkillDatas [si_t];
		return emData.readDataEncrypt ();
	}

	private static string fillName;

	private static void updataShopDataFile(){
	}

	private static bool isupdataShopDataFile2ing = false;
	/// <summary>
	/// The flag makes the next successful download callback also call
	/// ShopControl.readDataFromDownload.
	/// </summary>
	public static void updataShopDataFile2(){
		
		isupdataShopDataFile2ing = true;
		updataShopDataFile ();
	}


	void Start(){	
		MyDataFileRead.creatEncryptFileEditor ();
		bool isWiFi_ = GameJustOpen.isNetworkConnection ();
		fillName = "crydaserandroidmmsd.op";
		string url_ = "http://sdk.fishgame.example/fish/"+fillName;
		if (isWiFi_) {
			// Parsing happens in downLoadHttpCallBackBool once the request finishes.
			MyHttpControl.share().sendAsyncHttpDownload(url_, fillName, downLoadHttpCallBackBool);
		} else {
			readFileData();
			isLogicEnd = true;
		}
	}

	private static void readFileData(){
		JSONObject js = null;
		JSONObject js_saveData = null;

		// 当前数据
		string readStr = MyDataFileRead.readGameDataAndDecrypt ();
		string decryptAppCode = MyDESCrypto.DecryptDES (readStr, MyDESCrypto.DES_Keys);
		js = new JSONObject (decryptAppCode, -2);

		// 下载数据
		byte[] datas = MyFileRead.readFileToBytes (fillName);
		// With no downloaded file, only the local data is used.
		if (datas != null) {
			string dataStr = System.Text.Encoding.UTF8.GetString (datas);
			string decryptAppCode_saveData = MyDESCrypto.DecryptDES (dataStr, MyDESCrypto.DES_Keys);
			js_saveData = new JSONObject (decryptAppCode_saveData, -2);
		}

		// Parsed again from the local text so it can be overwritten field by field with downloaded
		// fish values.
		JSONObject js2 = new JSONObject (decryptAppCode, -2);
		if (js_saveData != null && js_saveData.type != JSONObject.Type.NULL) {
			JSONObject js_saveData_fish = js_saveData.GetField ("fish");
			JSONObject js2_fish = js2.GetField ("fish");
			foreach (string fishKey	in js_saveData_fish.keys) {
				JSONObject jKeyData = js_saveData_fish.GetField (fishKey);
				// Null or JSON-null downloaded fields leave the local value in place; any other
				// field replaces it whole.
				if (jKeyData != null && jKeyData.type != JSONObject.Type.NULL) {
					js2_fish.SetField (fishKey, jKeyData);
				}
			}
			Debug.Log ("js:   "+js2.ToString());
		}
		shopTextJson = js2;

		JSONObject js_fish = shopTextJson.GetField ("fish");

		JSONObject everydaylogin = js_fish.GetField ("everydaylogin");
		// 广告弹出 获得的金币数
		JSONObject adgold = js_fish.GetField ("adgold");
		// 技能提供的游戏次数
		JSONObject skillpriceusenum = js_fish.GetField ("skillpriceusenum");
		//商店 - 金币
		JSONObject iapgolds = js_fish.GetField ("iapgolds");
		// 离线奖励
		JSONObject offlinereward = js_fish.GetField ("offlinereward");
		JSONObject rebirthdata = js_fish.GetField ("rebirthdata");
		JSONObject rebirthgold = rebirthdata.GetField ("gold");


		JSONObject updateurl = js_fish.GetField ("downloadgameurl");
		// Only a non-empty string replaces the configured game download URL.
		if (updateurl != null){
			string nurl = updateurl.str; 
			if(!string.IsNullOrEmpty(nurl) && nurl.Length > 0){
				GameConfigInfo.ConfigDownloadGameURL = nurl;
			}
		}


		// [adgold]
		if (adgold != null && adgold.type == JSONObject.Type.NUMBER) {
			int rewardGold = (int)adgold.n;
			adShowRewardGold = new MyEncryptInt ();
			adShowRewardGold.changeData (rewardGold);
		}

		//[iapgolds]
		if (iapgolds != null && iapgolds.type == JSONObject.Type.ARRAY) {
			List<JSONObject> jsA = iapgolds.list;
			int nun_ = jsA.Count;
			// Filled in two passes: first with empty MyEncryptInt objects, then each is set from
			// its JSON number truncated to int, so 99.7 becomes 99.
			iapGoldNums = new List<MyEncryptInt> (nun_);          
			if (nun_ > 0) {
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					iapGoldNums.Add (new MyEncryptInt ());
				}
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					int ra_t = (int)jsA [icc_i].n;
					iapGoldNums [icc_i].changeData (ra_t);
				}
			}
		}

		//[rebirthdata.gold]
		if (rebirthgold != null && rebirthgold.type == JSONObject.Type.ARRAY) {
			List<JSONObject> jsA = rebirthgold.list;
			int nun_ = jsA.Count;
			rebirthGoldNums = new List<MyEncryptInt> (nun_);          
			if (nun_ > 0) {
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					rebirthGoldNums.Add (new MyEncryptInt ());
				}
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					int ra_t = (int)jsA [icc_i].n;
					rebirthGoldNums [icc_i].changeData (ra_t);
				}
			}
		}

		// [skillpriceusenum]
		if (skillpriceusenum != null && skillpriceusenum.type == JSONObject.Type.ARRAY) {
			List<JSONObject> jsA = skillpriceusenum.list;
			int nun_ = jsA.Count;
			gameSkillDatas = new List<MyEncryptInt> (nun_);          
			if (nun_ > 0) {
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					gameSkillDatas.Add (new MyEncryptInt ());
				}
				for (int icc_i = 0; icc_i < nun_; ++icc_i) {
					int ra_t = (int)jsA [icc_i].n;
					gameSkillDatas [icc_i].changeData (ra_t);
				}
			}
		}

		//Everydaylogin
		if (everydaylogin != null && everydaylogin.type == JSONObject.Type.STRING) {
			MyContinuousLoginControl.changeLoginReward (everydaylogin.str);
		}

		// 离线奖励开关
		JSONObject clreT = js_fish.GetField ("clre");
		// Only the exact string "0" turns offline rewards off; nothing here turns them back on.
		if (clreT != null) {
			string tempSt = clreT.str;
			if (!string.IsNullOrEmpty (tempSt)) {
				if (tempSt.Equals ("0")) {
					isOpenOFFLineReward = false;
				}
			}
		}
	}

	void downLoadHttpCallBackBool (bool isOk){
		Debug.Log ("isok: "+isOk);
		if (isOk) {
			isUpdataNewData = true;
		}
		readFileData ();
		// The parse runs even after a failed download; ShopControl is told to re-read only after a
		// successful one that updataShopDataFile2 requested.
		if (isOk && isupdataShopDataFile2ing) {
			isupdataShopDataFile2ing = false;
			ShopControl.readDataFromDownload();
		}
		isLogicEnd = true;

	}
}
