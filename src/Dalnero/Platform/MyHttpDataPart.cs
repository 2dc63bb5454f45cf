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
            /// cookie记录
            /// </summary>
            private static Dictionary<string, string> cookieDictionary;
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

            private WWW http_www;

            private string fileName;

            public MyHttpDataPart(string fullUrl, string name, delegateHttpCallBackBool deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, string>();
                }
                http_url = fullUrl;
                http_type = MyHttpType.http_type_download;
                fileName = name;
                deleCallBackBool = deleCallBack;
            }

            public MyHttpDataPart(string fullUrl, MyHttpType type, JSONObject post, delegateHttpCallBackJsonObject deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, string>();
                }
                http_url = fullUrl;
                http_type = type;
                postJson = post;
                deleCallBackJsonObj = deleCallBack;
            }

            public MyHttpDataPart(string fullUrl, MyHttpType type, JSONObject post, delegateHttpCallBackString deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, string>();
                }
                http_url = fullUrl;
                http_type = type;
                postJson = post;
                deleCallBackString = deleCallBack;
            }

            public MyHttpDataPart(string fullUrl, string post, delegateHttpCallBackString deleCallBack)
            {
                if (cookieDictionary == null)
                {
                    cookieDictionary = new Dictionary<string, string>();
                }
                http_url = fullUrl;
                http_type = MyHttpType.http_type_post;
                posiString = post;
                deleCallBackString = deleCallBack;
            }

            public MyHttpDataPart(string fullPath, delegateHttpCallBackString deleCallBack)
            {
                http_url = fullPath;
                http_type = MyHttpType.http_type_local;
                deleCallBackString = deleCallBack;
            }
            /// <summary>
            /// cookie记录转化成字符串
            /// </summary>
            /// <returns>字符串</returns>
            /// name=value;name=value;name=value
            static string cookiesToString()
            {
                string tempcookiestr = string.Empty;
                if (cookieDictionary != null)
                {
                    foreach (string tempurl in cookieDictionary.Keys)
                    {
                        tempcookiestr += tempurl;
                        tempcookiestr += "=";
                        tempcookiestr += cookieDictionary[tempurl];
                        tempcookiestr += ";";
                    }
                }
                return tempcookiestr;
            }

            /// <summary>
            /// 创建WWW类型 http连接
            /// </summary>
            private void creatWWW()
            {
                if (isCreatWWW == true)
                {
                    return;
                }
                isCreatWWW = true;
                if (http_type==MyHttpType.http_type_local)
                {
                    http_www = new WWW(http_url);
                    return;
                }
                WWWForm wf = new WWWForm();
                Hashtable cookieHT = wf.headers;
                string tempcookiestr = cookiesToString();
                cookieHT.Add("Cookie", tempcookiestr);

                if (http_type == MyHttpType.http_type_post)
                {
                    if (postJson != null)
                    {
                        string temppoststr = postJson.ToString();
                        byte[] temppostbytes = Encoding.UTF8.GetBytes(temppoststr);
                        http_www = new WWW(http_url, temppostbytes, cookieHT);
                    }

                    if (posiString != null)
                    {
                        byte[] temppostbytes = Encoding.UTF8.GetBytes(posiString);
                        http_www = new WWW(http_url, temppostbytes, cookieHT);
                    }
                }
                else
                {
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
                if (isReturn == true)
                {
                    return;
                }
                if (isCreatWWW == false)
                {
                    creatWWW();
                    return;
                }

                if (http_www.isDone == true)
                {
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
                            readCookie(http_www.responseHeaders);
                            if (http_type == MyHttpType.http_type_get || http_type == MyHttpType.http_type_post)
                            {
                                
                                if (deleCallBackString != null)
                                {
                                    deleCallBackString(http_www.text);
                                }
                                else
                                {
                                    JSONObject tempjsonobj = new JSONObject(http_www.text);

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
                                MyFileRead.creatFileFromBytes(fileName, http_www.bytes);
                                if (deleCallBackBool != null)
                                {
                                    deleCallBackBool(true);
                                }
                            }
                            else
                            {
                                Debug.LogError("text : " + http_www.text);
                                if (deleCallBackJsonObj != null)
                                {
                                    deleCallBackJsonObj(null);
                                }
                            }
                        }
                    }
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
                Dictionary<string, string> resQ = responseHeadersDic;
                foreach (string resip in resQ.Keys)
                {
                    if (resip.Equals("SET-COOKIE"))
                    {
                        string tempcookiestr = resQ["SET-COOKIE"];
                        int start = 0;
                        while (true)
                        {
                            int tempeqindex = tempcookiestr.IndexOf("=", start);
                            if (tempeqindex >= 0)
                            {
                                int tempcookieindex = tempcookiestr.IndexOf(";", tempeqindex);
                                if (tempcookieindex >= 0)
                                {
                                    string tempcookiename = tempcookiestr.Substring(start, tempeqindex - start);
                                    string tempcookievalue = tempcookiestr.Substring(tempeqindex + 1, tempcookieindex - (tempeqindex + 1));
                                    cookieDictionary[tempcookiename] = tempcookievalue;
                                    start = tempcookieindex + 1;
                                    continue;
                                }

                            }
                            break;
                        }
                        break;
                    }
                }
            }

        }
    }
}
