/*
 * Wraps PlayerPrefs to keep per-user values: each entry is stored under the caller's key with the
 * user id appended. The unprefixed Save and Read methods pass an empty user id, so the stored key
 * is the bare key. JSON objects are saved through the string path as their ToString text.
 */
using UnityEngine;


namespace Dalnero.Platform{
/*保存数据的类，备份数据备忘*/
public static class SaveUserData
	{

		/// <summary>
		/// A null object is ignored, which leaves any earlier saved value in place.
		/// </summary>
		public static void userSaveJsonObject(string userid,string key,JSONObject json){

			if (json != null) {
				string str_json = json.ToString();
				userSaveString(userid,key,str_json);
			}
		}
		
		/// <summary>
		/// The saved string is handed straight to the JSONObject constructor; it is null when
		/// nothing is stored or the key is empty.
		/// </summary>
		public static JSONObject userReadJsonObject(string userid,string key){

			string Jsonstr = userReadString(userid,key);

			return new JSONObject(Jsonstr, -2, false, false);
		}

		public static void userSaveInt(string userid, string key, int data){
			
			// Example: key "coin" and user "42" give the stored key "coin42".
			string str_key = key + string.Empty + userid;
			
			PlayerPrefs.SetInt(str_key,data);
		}
		
		/// <summary>
		/// An empty key returns the default with a log line before PlayerPrefs is touched; a
		/// missing entry also yields the default.
		/// </summary>
		public static int userReadInt(string userid,string key,int defaultValue){
			
			if(string.IsNullOrEmpty(key)){
				Debug.Log("key is nullorempty");
				return defaultValue;
			}

			
			string str_key = key + string.Empty + userid;
			
			return PlayerPrefs.GetInt(str_key,defaultValue);
		}
		
		public static int userReadInt(string userid,string key ){
			
			return userReadInt(userid,key,0);
		}
		
		public static void userSaveFloat(string userid, string key, float data){
			
			string str_key = key + string.Empty + userid;
			
			PlayerPrefs.SetFloat(str_key,data);
		}
		
		public static float userReadFloat(string userid,string key,float defaultValue){
			
			if(string.IsNullOrEmpty(key)){
				Debug.Log("key is nullorempty");
				return defaultValue;
			}

			string str_key = key + string.Empty + userid;
			
			return PlayerPrefs.GetFloat(str_key,defaultValue);
		}
		
		public static float userReadFloat(string userid,string key ){
			
			return userReadFloat(userid,key,0);
		}
		
		public static void userSaveString(string userid, string key, string data){

			// Empty data is not written, so saving "" never clears a stored value, and the old
			// string stays readable.
			if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(data)){
				return;
			}
			
			string str_key = key + string.Empty + userid;
			
			PlayerPrefs.SetString(str_key,data);
		}
		
		public static string userReadString(string userid,string key,string defaultValue){
			
			if(string.IsNullOrEmpty(key)){
				Debug.Log("key is nullorempty");
				return defaultValue;
			}
			
			string str_key = key + string.Empty + userid;
			
			return PlayerPrefs.GetString(str_key,defaultValue);
		}
		
		/// <summary>
		/// The default is null, so a missing entry and an empty key look the same to callers.
		/// </summary>
		public static string userReadString(string userid,string key){
			
			return userReadString(userid,key,null);
		}
		
		
		public static string ReadString(string key){
			
			return userReadString(string.Empty,key,null);
		}
		
		public static void SaveString(string key,string data){
			
			userSaveString(string.Empty,key,data);
		}
		
		
		
		public static void SaveInt(string key,int data){
			
			userSaveInt(string.Empty,key,data);
		}
		
		public static int ReadInt(string key,int defaultValue){
			
			return userReadInt(string.Empty,key,defaultValue);
		}
		
		
		public static void SaveFloat(string key,float data){
			
			userSaveFloat(string.Empty,key,data);
		}
		
		public static float ReadFloat(string key,float defaultValue){
			return userReadFloat(string.Empty,key,defaultValue);
		}

	}

}
