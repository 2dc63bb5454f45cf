/*
 * gamelogin calls serverPollmsg, and each poll response calls it again before its JSON is logged.
 */
using UnityEngine;
using Dalnero.Platform;
using System;


namespace Assets.gy.http
{
	public class HttpMessageControl:MonoBehaviour
	{
		void Start ()
		{
		}

		void OnDestroy ()
		{
		}




		void gamelogin (System.Object evtData)
		{
			serverPollmsg ();
		}

		void serverPollmsg ()
		{
		}

		/// <summary>
		/// Re-polls first, so polling goes on even when json is null.
		/// </summary>
		void callbackPollmsg (JSONObject json)
		{
			serverPollmsg ();
			if (json != null) {
				Debug.Log ("json string: " + json.ToString ());
			} else {
				
			}
		}

		void Update ()
		{
		}

	}
}
