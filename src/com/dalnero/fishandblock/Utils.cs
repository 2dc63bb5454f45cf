/*
 * Static helpers for the ranking service, the device identifier, shop panel filling and pointer
 * hit tests. Ranking calls build a URL from host, send it through MyHttpControl asynchronously and
 * handle the reply in a callback. A reply whose result reads "0" is only logged. submit keeps the
 * name in temp so that its callback can save it as the player name once the server accepts it.
 * fillSkillPanel writes texts from DownloadShopData.ShopTextJson into named children of the shop
 * hierarchy.
 */
using UnityEngine;
using Dalnero.Platform;

namespace com.dalnero.fishandblock
{
	public class Utils
	{
		public static string host = "http://sdk.ranking-service.example/web_template";

		/// <summary>
		/// Posts deviceId, name and score as a JSON body, and the reply goes to submitCallback.
		/// </summary>
		public static void submit (string deviceId, string name, string score)
		{
			string url = host + "/ranking/submitRank3";
			JSONObject jobj = new JSONObject();
			jobj.AddField("deviceId", deviceId);
			jobj.AddField("name", name);
			jobj.AddField("score", score);
			temp = name;
			MyHttpControl.share().sendAsyncHttpFull( url, MyHttpType.http_type_post, jobj, submitCallback);
		}

		/// <summary>
		/// Holds the name from the latest submit call and is shared by both submit variants. If two
		/// submits overlap, the callback saves whichever name was set last.
		/// </summary>
		public static string temp;
		
		/// <summary>
		/// Sends the same request as submit, but the caller's callback receives the reply.
		/// submitCallback does not run, so the name is not saved here.
		/// </summary>
		public static void submitWithCallback (string deviceId, string name, string score, delegateHttpCallBackJsonObject callback)
		{
			string url = host + "/ranking/submitRank3";
			JSONObject jobj = new JSONObject();
			jobj.AddField("deviceId", deviceId);
			jobj.AddField("name", name);
			jobj.AddField("score", score);
			
			temp = name;
			MyHttpControl.share().sendAsyncHttpFull( url, MyHttpType.http_type_post, jobj, callback);
		}
		
		private static void submitCallback(JSONObject json){
			if (json == null) {
				return;
			}
			
			// The field's text form is compared, so only a result that prints as 0 counts as a
			// failure.
			string result = json.GetField("result").ToString();
			
			if("0".Equals(result)){
				
				Debug.Log("something wrong with the server");
				
				return;
			}
			
			GameConfig.setPlayername(temp);
			
			Debug.Log(json);

		}

		/// <summary>
		/// Requests the ranking list for this device by GET, with deviceId as a query parameter.
		/// The reply fills spanel with rows cloned from oddPanel and evenPanel in turn.
		/// </summary>
		public static void getRanking (string deviceId, dfScrollPanel spanel, dfPanel oddPanel, dfPanel evenPanel)
		{
			string url = host + "/ranking/showRanking2";
			string p = "?deviceId=" + deviceId;
			MyHttpControl.share().sendAsyncHttpFull( url + p, MyHttpType.http_type_get, null, (JSONObject json) => getRankingCallback(json, spanel, oddPanel, evenPanel));
		}

		private static void getRankingCallback(JSONObject json, dfScrollPanel spanel, dfPanel oddPanel, dfPanel evenPanel){
			if (json == null) {
				return;
			}
			
			string result = json.GetField("result").ToString();
			
			if("0".Equals(result)){
				
				Debug.Log("something wrong with the server");
				
				return;
			}
			
			foreach (Transform old in spanel.transform) Object.Destroy(old.gameObject);
			for(int i=0; i<json.GetField("ranking").list.Count; i++) {
				bool isOdd = (i%2==0?true:false);
				JSONObject data = json.GetField("ranking")[i];
				dfPanel row = Object.Instantiate((isOdd ? oddPanel : evenPanel).gameObject).GetComponent<dfPanel> ();
				row.transform.parent = spanel.transform;
				foreach (string field in new string[] { "rank", "name", "score" })
					row.transform.FindChild (field).GetComponent<dfLabel> ().Text = data.GetField (field).ToString ().Replace ("\"", string.Empty);
				row.Show ();
			}
		}


		/// <summary>
		/// Fetches the target list for this device. On success, getLosersCallback replaces
		/// Targets.Instance.Data with the reply's targets list.
		/// </summary>
		public static void getLosers (string deviceId)
		{
			string url = host + "/ranking/getTargets";
			string p = "?deviceId=" + deviceId;
			MyHttpControl.share().sendAsyncHttpFull( url + p, MyHttpType.http_type_get, null, getLosersCallback);
		}
		
		private static void getLosersCallback(JSONObject json){
			if (json == null) {
				return;
			}
			
			string result = json.GetField("result").ToString();
			
			if("0".Equals(result)){
				
				Debug.Log("something wrong with the server");
				
				return;
			}
			
			Targets t = Targets.Instance;
			t.Data = json.GetField("targets").list;
			
			
		}

		/// <summary>
		/// Builds an identifier from the local time to seven fractional-second digits, a fixed word
		/// and a random integer. Random.Range with ints excludes the upper bound, so the number
		/// falls between 100000 and 99999998.
		/// </summary>
		public static string generateDeviceId ()
		{
			string date = System.DateTime.Now.ToString ("yyyy-MM-dd-hh-mm-ss-fffffff");
			int random = Random.Range (100000, 99999999);

			return date + "dalnero" + random;
			
		}

		/// <summary>
		/// Returns the stored identifier. The first time PlayerPrefs has none, it generates and
		/// saves one, so later calls return the same value.
		/// </summary>
		public static string getDeviceId ()
		{
			string deviceId = PlayerPrefs.GetString ("device_id");
			if (deviceId.Equals (string.Empty) || deviceId == null) {
				deviceId = generateDeviceId ();
				PlayerPrefs.SetString ("device_id", deviceId);
			}
			deviceId = PlayerPrefs.GetString ("device_id");
			return deviceId;
		}

		/// <summary>
		/// Fills the buy panel from the shoptext array and the charge panel from the iaptext array
		/// under the fish entry. Each array needs at least three entries, matched by index to the
		/// three named panels. Without iaptext, only the buy panel and the owned counts are filled.
		/// </summary>
		public static void fillSkillPanel (dfPanel shop)
		{

			JSONObject json = DownloadShopData.ShopTextJson.GetField ("fish");
			if (json == null) {
				return;
			}

			JSONObject jsonForCharge = json.GetField ("iaptext");
			json = json.GetField ("shoptext");
			
			if (json == null) {
				return;
			}
			
			// get skill available now
			dfPanel skill_1 = shop.transform.FindChild ("Panel 1").GetComponent<dfPanel> ()
				.	transform.FindChild ("drawer_panel").GetComponent<dfPanel> ()
				.	transform.FindChild ("buy_panel").GetComponent<dfPanel> ();
			
			dfPanel skill_1_panel_1 = skill_1.transform.FindChild ("1_dudu_panel").GetComponent<dfPanel> ();
			dfPanel skill_1_panel_2 = skill_1.transform.FindChild ("2_lengmian_panel").GetComponent<dfPanel> ();
			dfPanel skill_1_panel_3 = skill_1.transform.FindChild ("3_baozou_panel").GetComponent<dfPanel> ();
			replaceLettering (skill_1_panel_1, json [0]);
			replaceLettering (skill_1_panel_2, json [1]);
			replaceLettering (skill_1_panel_3, json [2]);
			getSkillCount (skill_1_panel_1, skill_1_panel_2, skill_1_panel_3);
			
			if (jsonForCharge == null) {
				return;
			}
			
			// get skill 4, 5   - charge
			dfPanel skill_2 = shop.transform.FindChild ("Panel 1").GetComponent<dfPanel> ()
				.	transform.FindChild ("drawer_panel").GetComponent<dfPanel> ()
				.	transform.FindChild ("charge_panel").GetComponent<dfPanel> ();
			
			getForFreeOrWatch (skill_2);
			
			dfPanel skill_2_panel_1 = skill_2.transform.FindChild ("Scroll Panel").GetComponent<dfScrollPanel> ()
				.	transform.FindChild ("1_pile_panel").GetComponent<dfPanel> ();
			dfPanel skill_2_panel_2 = skill_2.transform.FindChild ("Scroll Panel").GetComponent<dfScrollPanel> ()
				.	transform.FindChild ("2_bag_panel").GetComponent<dfPanel> ();
			dfPanel skill_2_panel_3 = skill_2.transform.FindChild ("Scroll Panel").GetComponent<dfScrollPanel> ()
				.	transform.FindChild ("3_box_panel").GetComponent<dfPanel> ();
			
			getRealDataForCharge (skill_2_panel_1, jsonForCharge [0]);
			getRealDataForCharge (skill_2_panel_2, jsonForCharge [1]);
			getRealDataForCharge (skill_2_panel_3, jsonForCharge [2]);
		}

		/// <summary>
		/// Copies siexpl, siname, siyel and sipri into the description, name, tip and cost labels.
		/// Replace strips the double quotes that appear in the text form of a string value.
		/// </summary>
		private static void replaceLettering (dfPanel panel, JSONObject data)
		{
			panel.transform.FindChild ("description").GetComponent<dfRichTextLabel> ().Text = data.GetField ("siexpl").ToString ().Replace ("\"", string.Empty);

			panel.transform.FindChild ("img").GetComponent<dfSprite> ()
			.	transform.FindChild ("name").GetComponent<dfLabel> ().Text = data.GetField ("siname").ToString ().Replace ("\"", string.Empty);

			panel.transform.FindChild ("tip").GetComponent<dfLabel> ().Text = data.GetField ("siyel").ToString ().Replace ("\"", string.Empty);
			panel.transform.FindChild ("cost").GetComponent<dfLabel> ().Text = data.GetField ("sipri").ToString ().Replace ("\"", string.Empty);
		}
		
		/// <summary>
		/// Shows the owned counts of the green, blue and yellow skills on the first, second and
		/// third panels.
		/// </summary>
		private static void getSkillCount (dfPanel skill_1, dfPanel skill_2, dfPanel skill_3)
		{
			skill_1.transform.FindChild ("own_number").GetComponent<dfLabel> ().Text = ShopControl.getGameSkillNum (MyGameSkill.GameSkillIndex.GAME_SKILL_green).ToString ();
			skill_2.transform.FindChild ("own_number").GetComponent<dfLabel> ().Text = ShopControl.getGameSkillNum (MyGameSkill.GameSkillIndex.GAME_SKILL_blue).ToString ();
			skill_3.transform.FindChild ("own_number").GetComponent<dfLabel> ().Text = ShopControl.getGameSkillNum (MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).ToString ();
		}
		
		/// <summary>
		/// Puts the value read from ShopControl.AdShowRewardGold into the cost label. When an ad
		/// can play, it shows the watch button; otherwise it shows the free label and the no-video
		/// tip.
		/// </summary>
		private static void getForFreeOrWatch (dfPanel charge)
		{

			dfPanel watch = charge.transform.FindChild ("Scroll Panel").GetComponent<dfScrollPanel> ()
				.			transform.FindChild ("0_pile_panel").GetComponent<dfPanel> ();

			dfLabel free = watch.transform.FindChild ("free").GetComponent<dfLabel> ();
			dfButton watchForGold = watch.transform.FindChild ("watch_for_gold").GetComponent<dfButton> ();
			dfLabel tipNoVedio = watch.transform.FindChild ("Panel").GetComponent<dfPanel> ()
				.	transform.FindChild ("Label").GetComponent<dfLabel>();

			dfLabel cost = watch.transform.FindChild ("cost").GetComponent<dfLabel> ();

			cost.Text = ShopControl.AdShowRewardGold.readDataEncrypt ().ToString ();

			if (MyADControl.share ().isCanPlayAD ()) {
				Debug.Log("vedio available");
				free.Hide();
				watchForGold.Show();
				tipNoVedio.Hide();
			}
			else {
				free.Show();
				watchForGold.Hide();
				tipNoVedio.Show();
			}

		}
		
		/// <summary>
		/// Fills one paid row: the price from iappri with a ¥ prefix, the text from iaptext and the
		/// amount from iapgnum, with quotes stripped.
		/// </summary>
		private static void getRealDataForCharge (dfPanel panel, JSONObject data)
		{
			panel.transform.FindChild ("Label 1").GetComponent<dfLabel> ().Text = "¥ " + data.GetField ("iappri").ToString ().Replace ("\"", string.Empty);
			panel.transform.FindChild ("Label 2").GetComponent<dfLabel> ().Text = data.GetField ("iaptext").ToString ().Replace ("\"", string.Empty);
			panel.transform.FindChild ("cost").GetComponent<dfLabel> ().Text = data.GetField ("iapgnum").ToString ().Replace ("\"", string.Empty);
		}
		
		/// <summary>
		/// Maps the pointer to world space through the second camera in Camera.allCameras, so at
		/// least two cameras must exist. The point is made relative to that camera, shifted by 100
		/// on x and tested against the control's bounds. True means the pointer is inside.
		/// </summary>
		public static bool isOutOfControl (dfControl control, dfMouseEventArgs mouseEvent)
		{	
			Camera[] cams = Camera.allCameras;
			Vector3 camPos = cams [1].transform.position;
			Vector3 v = cams [1].ScreenToWorldPoint(mouseEvent.Position) - camPos + new Vector3(100, 0, 0);
			
			return control.GetBounds().Contains(v);
		}
		
		/// <summary>
		/// Runs the same test without the camera offset and shift, using the raw world point.
		/// </summary>
		public static bool isOutOfControl2 (dfControl control, dfMouseEventArgs mouseEvent)
		{	
			Camera[] cams = Camera.allCameras;
			Vector3 v = cams [1].ScreenToWorldPoint(mouseEvent.Position);
			
			return control.GetBounds().Contains(v);
		}
	}
}
