using UnityEngine;
using System;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;
namespace Dalnero.Platform
{
    namespace Dalnero.Platform.myhttppart
    {
        /// <summary>
        /// 单网络数据
        /// </summary>
        public class MyHttpDataPart
        {
            /// <summary>
            /// cookie记录（按主机）
            /// </summary>
            private static Dictionary<string, Dictionary<string, string>> cookieDictionary;
            /// <summary>
            /// 网络返回数据Json类型回调方法
            /// </summary>
            private delegateHttpCallBackJsonObject deleCallBackJsonObj;
            /// <summary>
            /// 网络返回布尔回调方法
            /// </summary>
            private delegateHttpCallBackBool deleCallBackBool;
            /// <summary>
            /// 网络返回string数据回调方法
            /// </summary>
            private delegateHttpCallBackString deleCallBackString;
            /// <summary>
            /// url地址
            /// </summary>
            private string http_url;
            /// <summary>
            /// post发送信件
            /// </summary>
            private JSONObject postJson;

            /// <summary>
            /// Raw POST body, used only when postJson is null; a null value is sent as an empty
            /// body.
            /// </summary>
            private string posiString;
            /// <summary>
            /// 是否转化成WWW类型
            /// </summary>
            private bool isCreatWWW;
            /// <summary>
            /// 是否处理了网络数据
            /// </summary>
            private bool isReturn;
            /// <summary>
            /// 是否可以删除掉data
            /// </summary>
            private bool isCanDelete;
            /// <summary>
            /// 错误
            /// </summary>
            private bool isError;
            /// <summary>
            /// http类型
            /// </summary>
            private MyHttpType http_type;

            /// <summary>
            /// Built once by creatWWW; null until the first updataHttpData call.
            /// </summary>
            private WWW http_www;

            /// <summary>
            /// Target name for download parts, passed to MyFileRead.creatFileFromBytes once the
            /// response arrives.
            /// </summary>
            private string fileName;

            /// <summary>
            /// Download part: success gives deleCallBackBool true after the file is written, and a
            /// WWW error gives false.
            /// </summary>
            public MyHttpDataPart(string fullUrl, string name, delegateHttpCallBackBool deleCallBack)
            {
                // The cookie table is created lazily by every constructor except the local one;
                // local parts never read or write cookies, so they do not need it.
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, Dictionary<string, string>>();
                }
                http_url = fullUrl;
                http_type = MyHttpType.http_type_download;
                fileName = name;
                deleCallBackBool = deleCallBack;
            }

            /// <summary>
            /// GET or POST with a parsed JSON result; a response carrying an errCode field is
            /// reported to the callback as null.
            /// </summary>
            public MyHttpDataPart(string fullUrl, MyHttpType type, JSONObject post, delegateHttpCallBackJsonObject deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, Dictionary<string, string>>();
                }
                http_url = fullUrl;
                http_type = type;
                postJson = post;
                deleCallBackJsonObj = deleCallBack;
            }

            /// <summary>
            /// Same request kinds as the JSON constructor, but the raw response text goes to the
            /// string callback without JSON parsing or an errCode check.
            /// </summary>
            public MyHttpDataPart(string fullUrl, MyHttpType type, JSONObject post, delegateHttpCallBackString deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, Dictionary<string, string>>();
                }
                http_url = fullUrl;
                http_type = type;
                postJson = post;
                deleCallBackString = deleCallBack;
            }

            /// <summary>
            /// Always a POST whose body is the given string, encoded as UTF-8 in creatWWW.
            /// </summary>
            public MyHttpDataPart(string fullUrl, string post, delegateHttpCallBackString deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, Dictionary<string, string>>();
                }
                http_url = fullUrl;
                http_type = MyHttpType.http_type_post;
                posiString = post;
                deleCallBackString = deleCallBack;
            }

            /// <summary>
            /// Local read: the callback gets the WWW text, or null on error.
            /// </summary>
            public MyHttpDataPart(string fullPath, delegateHttpCallBackString deleCallBack)
            {
                http_url = fullPath;
                http_type = MyHttpType.http_type_local;
                deleCallBackString = deleCallBack;
            }
            /// <summary>
            /// cookie记录转化成字符串
            /// </summary>
            /// <param name="host">主机</param>
            /// <returns>字符串</returns>
            /// name=value;name=value;name=value
            static string cookiesToString(string host)
            {
                // Example: cookies sid=abc and lang=en produce "sid=abc;lang=en;" in the
                // dictionary's enumeration order, with a trailing semicolon; an unknown host gives
                // an empty string, and creatWWW still adds the Cookie header with that empty
                // value.
                string tempcookiestr = string.Empty;
                if (cookieDictionary != null && cookieDictionary.ContainsKey(host))
                {
                    Dictionary<string, string> hostcookies = cookieDictionary[host];
                    foreach (string tempcookiename in hostcookies.Keys)
                    {
                        tempcookiestr += tempcookiename;
                        tempcookiestr += "=";
                        tempcookiestr += hostcookies[tempcookiename];
                        tempcookiestr += ";";
                    }
                }
                return tempcookiestr;
            }

            /// <summary>
            /// url的主机
            /// </summary>
            private string urlHost()
            {
                Uri tempuri;
                return Uri.TryCreate(http_url, UriKind.Absolute, out tempuri) ? tempuri.Host : http_url;
            }

            /// <summary>
            /// 创建WWW类型 http连接
            /// </summary>
            private void creatWWW()
            {
                // Stops a second WWW from being built for the same part.
                if (isCreatWWW == true)
                {
                    return;
                }
                isCreatWWW = true;
                if (http_type==MyHttpType.http_type_local)
                {
                    // Local reads use a plain WWW with no headers and no body.
                    http_www = new WWW(http_url);
                    return;
                }
                WWWForm wf = new WWWForm();
                // The form serves only as the source of the header table; no form fields are sent.
                Hashtable cookieHT = wf.headers;
                string tempcookiestr = cookiesToString(urlHost());
                cookieHT.Add("Cookie", tempcookiestr);

                // postJson takes precedence over posiString, and its ToString output is sent as
                // UTF-8 bytes.
                if (http_type == MyHttpType.http_type_post)
                {
                    if (postJson != null)
                    {
                        string temppoststr = postJson.ToString();
                        byte[] temppostbytes = Encoding.UTF8.GetBytes(temppoststr);
                        http_www = new WWW(http_url, temppostbytes, cookieHT);
                    }
                    else
                    {
                        byte[] temppostbytes = Encoding.UTF8.GetBytes(posiString ?? string.Empty);
                        http_www = new WWW(http_url, temppostbytes, cookieHT);
                    }
                }
                else
                {
                    // Null post data together with headers makes WWW send a GET.
                    http_www = new WWW(http_url, null, cookieHT);
                }
            }

            /// <summary>
            /// 是否可以删除
            /// </summary>
            public bool IsCanDelete
            {
                get
                {
                    return isCanDelete;
                }
            }
            /// <summary>
            /// 更新单位网络数据
            /// </summary>
            public void updataHttpData()
            {
                // isReturn makes completion handling run once; after it, calls do nothing until
                // the controller removes the part.
                if (isReturn == true)
                {
                    return;
                }
                if (isCreatWWW == false)
                {
                    // The first call only starts the request and returns, so completion is checked
                    // from the next call on.
                    creatWWW();
                    return;
                }

                if (http_www.isDone == true)
                {
                    // On a WWW error every callback that is set gets its failure value: null for
                    // the JSON and string callbacks, false for the bool callback.
                    if (http_www.error != null && http_www.error.Length > 0)
                    {
                        isError = true;
                        Debug.LogWarning("error url : " + http_url);
                        Debug.LogWarning("error is :" + http_www.error);
                        if (deleCallBackJsonObj!=null)
                        {
                            deleCallBackJsonObj(null);
                        }
                        if (deleCallBackBool != null)
                        {
                            deleCallBackBool(false);
                        }
                        if (deleCallBackString != null)
                        {
                            deleCallBackString(null);
                        }
                    }
                    else
                    {
                        if (http_type==MyHttpType.http_type_local)
                        {
                            if (deleCallBackString != null)
                            {
                                deleCallBackString(http_www.text);
                            }
                        }
                        else
                        {
                            // Cookies are read from every successful non-local response, downloads
                            // included, before any callback runs, so a request sent from a
                            // callback already carries the updated cookie.
                            readCookie(http_www.responseHeaders);
                            if (http_type == MyHttpType.http_type_get || http_type == MyHttpType.http_type_post)
                            {
                                
                                // A string callback takes precedence: the text is passed raw and
                                // the JSON branch is skipped.
                                if (deleCallBackString != null)
                                {
                                    deleCallBackString(http_www.text);
                                }
                                else
                                {
                                    JSONObject tempjsonobj = new JSONObject(http_www.text);

                                    // Any errCode field marks a server-side failure, whatever its
                                    // value; the JSON callback then receives null instead of the
                                    // parsed object.
                                    JSONObject phpErrCode = tempjsonobj.GetField("errCode");
                                    if (phpErrCode != null)
                                    {
                                        Debug.LogError("error text : " + http_www.text);
                                        Debug.LogError("errCode: " + phpErrCode.ToString());
                                        isError = true;
                                        if (deleCallBackJsonObj != null)
                                        {
                                            deleCallBackJsonObj(null);
                                        }
                                    }
                                    else
                                    {
                                        if (deleCallBackJsonObj != null)
                                        {
                                            deleCallBackJsonObj(tempjsonobj);
                                        }
                                    }
                                }
                            }
                            else if (http_type == MyHttpType.http_type_download)
                            {
                                // The file is written before the callback, so true is reported
                                // only after the write call has returned.
                                MyFileRead.creatFileFromBytes(fileName, http_www.bytes);
                                if (deleCallBackBool != null)
                                {
                                    deleCallBackBool(true);
                                }
                            }
                            else
                            {
                                // Any other request type ends here and is reported to the JSON
                                // callback as null.
                                Debug.LogError("text : " + http_www.text);
                                if (deleCallBackJsonObj != null)
                                {
                                    deleCallBackJsonObj(null);
                                }
                            }
                        }
                    }
                    // Set on every completion path, success or error, so the controller removes
                    // the part on its next pass.
                    isReturn = true;
                    isCanDelete = true;
                }
            }
            /// <summary>
            /// cookie信件
            /// </summary>
            /// <param name="responseHeadersDic">返回信件头</param>
            private void readCookie(Dictionary<string, string> responseHeadersDic)
            {
                foreach (string resip in responseHeadersDic.Keys)
                {
                    // Only a key spelled exactly SET-COOKIE matches, and only the first name=value
                    // pair of that header is stored.
                    if (resip.Equals("SET-COOKIE"))
                    {
                        // name=value; 其后为Path、Expires等属性
                        string tempcookiestr = responseHeadersDic["SET-COOKIE"];
                        // Example: "sid=abc; Path=/" has '=' at 3 and ';' at 7, giving name "sid"
                        // and value "abc"; without a ';' the value runs to the end. A header with
                        // no '=' or one that starts with '=' is ignored.
                        int tempeqindex = tempcookiestr.IndexOf("=");
                        if (tempeqindex > 0)
                        {
                            int tempcookieindex = tempcookiestr.IndexOf(";", tempeqindex);
                            if (tempcookieindex < 0)
                            {
                                tempcookieindex = tempcookiestr.Length;
                            }
                            string tempcookiename = tempcookiestr.Substring(0, tempeqindex).Trim();
                            string tempcookievalue = tempcookiestr.Substring(tempeqindex + 1, tempcookieindex - (tempeqindex + 1));
                            string host = urlHost();
                            if (!cookieDictionary.ContainsKey(host))
                            {
                                cookieDictionary[host] = new Dictionary<string, string>();
                            }
                            // A later cookie with the same name for the same host overwrites the
                            // stored value.
                            cookieDictionary[host][tempcookiename] = tempcookievalue;
                        }
                        // Stops after the matching key; the remaining headers are not scanned.
                        break;
                    }
                }
            }

        }
    }
}
