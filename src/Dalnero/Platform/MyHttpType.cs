/*
 * Declares request kinds and the callbacks that receive a finished request's JSON, text or success
 * result.
 */
using UnityEngine;

namespace Dalnero.Platform
{
    public enum MyHttpType
    {
        /// <summary>
        /// Values start at 1, so the enum's default of zero matches no named kind.
        /// </summary>
        http_type_get = 1,
        http_type_post = 2,
        http_type_download = 3,
        http_type_local = 4
    }

    public delegate void delegateHttpCallBackJsonObject(JSONObject jsonObj);
    public delegate void delegateHttpCallBackString(string str);
    public delegate void delegateHttpCallBackBool(bool isOk);

}
