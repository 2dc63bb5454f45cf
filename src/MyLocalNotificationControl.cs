/*
 * At start it passes a 120-hour delay and a message to sendLocalNotificationHours, then reads the
 * fish section of ShopTextJson to replace up to three default names from shoptext entries and to
 * walk offlinereward as groups of three numbers. clearAllLocalNotifications is called on Awake and
 * on every resume from pause.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


public class MyLocalNotificationControl : MonoBehaviour {
	void Start(){
		int tagTime = 120;
		sendLocalNotificationHours (tagTime, "您的小鱼表示自己很孤单，快回来吧！");

		string[] sinames = new string[]{"嘟嘟兄弟","冷面仔仔","暴躁杰克"};
		// ShopTextJson must already be parsed by DownloadShopData, or this line throws.
		JSONObject jsonTemp_TEST = DownloadShopData.ShopTextJson.GetField ("fish");
		if (jsonTemp_TEST == null) {
			return;
		}
		JSONObject jsonSinameData = jsonTemp_TEST.GetField ("shoptext");
		if (jsonSinameData != null && jsonSinameData.type == JSONObject.Type.ARRAY) {
			List<JSONObject> jsA = jsonSinameData.list;
			// Math.Min ignores extra entries and keeps the defaults for missing ones; each entry
			// read needs a siname field.
			for(int icc_i = 0, icc_count = Math.Min(jsA.Count, sinames.Length); icc_i < icc_count; icc_i++){
				JSONObject sineimObj = jsA [icc_i].GetField ("siname");
				sinames[icc_i] = sineimObj.str;
			}
		}

		bool isHaveOfflineData = false;

		JSONObject jsonOfflineReward = jsonTemp_TEST.GetField ("offlinereward");
		if (jsonOfflineReward != null && jsonOfflineReward.type == JSONObject.Type.ARRAY) {
			List<JSONObject> jsA = jsonOfflineReward.list;
			int lengthTag = jsA.Count;
			// Reads only whole triples of hours, maximum and minimum: 7 entries give 2 triples
			// with the seventh ignored, and at most three are read.
			for(int icc_i = 0, icc_count = Math.Min(lengthTag / 3, sinames.Length); icc_i < icc_count; icc_i++){
				JSONObject timeH =	jsA[icc_i * 3];
				JSONObject mMax = jsA[icc_i * 3 + 1];
				JSONObject mMin = jsA[icc_i * 3 + 2];
				int timeH_ = (int)timeH.n;
				int mMax_ = (int)mMax.n;
				int mMin_ = (int)mMin.n;
				string nameSi_ = sinames[icc_i];
				// Hours are converted to minutes.
				double time_ = timeH_ * 60;
			}
		}
	}
	private void myuuu(){
	}
	void Awake(){  
		clearAllLocalNotifications ();
	}


	void OnApplicationPause(bool paused)  
	{  
		if (paused) {
		} else {  
			clearAllLocalNotifications ();
		}
	} 

	void OnGUI(){

	}

	void Update () {

	}

	private	void clearAllLocalNotifications(){
	}

	public static void sendLocalNotificationHours(double delayHours_t, string alertBody_t){
	}
	public static void sendLocalNotificationSecond(int delaySecond_t, string alertBody_t){
	}


	private static int numReward_skill_kind= -1;
	public static int NumReward_skill_kind {
		get {
			return numReward_skill_kind;
		}
	}

	private static int numReward_skill_num = 0;
	public static int NumReward_skill_num {
		get {
			return numReward_skill_num;
		}
	}

}
