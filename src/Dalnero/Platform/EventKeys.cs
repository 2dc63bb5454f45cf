/*
 * Event-name strings shared by the callers of CEventProxy.Fire and AddEvent, so both sides use the
 * same key.
 */
namespace Dalnero.Platform
{
	internal class EventKeys
	{

		public static		string event_key_login = "login";
		public static		string event_key_gamedatachange_gold= "gamedatachangegold";
		public static		string event_key_gamedatachange_skill= "gamedatachangeskill";  // 4个技能数量更新

		public static 		string event_key_gameJustOpen= "gameJustOpenisUpdataEnd";

		public static 		string event_key_recharge = "recharge";   // iap充值结束


		/// <summary>
		/// Three keys for the end of a purchase: success, failure and completion.
		/// </summary>
		public static 		string event_key_iapEndSucc= "iapEndSucc"; //充值完成 成功
		public static 		string event_key_iapEndFail= "iapEndfail";
		public static 		string event_key_iapEnd= "iapEnd";

	}
}
