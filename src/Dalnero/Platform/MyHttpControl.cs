/*
 * Queues HTTP GET, POST, download and local-file requests and drives all of them from one
 * coroutine started in Awake. Callers reach the component through share() and enqueue work with
 * the send methods. Each send method wraps its request in a MyHttpDataPart and adds it to a
 * pending list. Every frame the coroutine advances each active part, drops the finished ones, then
 * moves pending parts into the active list. Results come back only through the callbacks stored in
 * each part, called on the main thread during that coroutine step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnero.Platform.Dalnero.Platform.myhttppart;
using LitJson;

namespace Dalnero.Platform
{
    /// <summary> 
    /// 网络控制
    /// </summary>
    public class MyHttpControl : MonoBehaviour
    {
        /// <summary>
        /// Inspector values, copied into http_ip and http_port only in Awake; later changes here
        /// have no effect, so use Http_ip and Http_port at runtime.
        /// </summary>
        public string configHttpIP;
        public string configHttpPort;

        /// <summary>
        /// ip地址
        /// </summary>
        private string http_ip;
        /// <summary>
        /// 端口号
        /// </summary>
        private string http_port;

        /// <summary>
        /// 信件列表
        /// </summary>
        private List<MyHttpDataPart> http_parts;
        /// <summary>
        /// 添加的信件列表
        /// </summary>
        private List<MyHttpDataPart> http_parts_add;
        /// <summary>
        /// 是否运行http更新
        /// </summary>
        private bool isRunGetHttpData;

        /// <summary>
        /// Set in Awake to the instance that woke most recently; share() returns null before any
        /// Awake has run.
        /// </summary>
        private static MyHttpControl instanceMyHttpControl;

        /// <summary>
        /// 构造方法
        /// </summary>
        MyHttpControl()
        {

        }

        /// <summary>
        /// The lists must exist before the coroutine starts, because getHttpData enumerates them on
        /// its first step.
        /// </summary>
        void Awake()
        {
            http_ip = configHttpIP;
            http_port = configHttpPort;
            http_parts = new List<MyHttpDataPart>();
            http_parts_add = new List<MyHttpDataPart>();
            instanceMyHttpControl = this;
            isRunGetHttpData = true;
            StartCoroutine(getHttpData());
        }
        void Start()
        {
        }

        void OnDestroy()
        {
            // Ends the while loop in getHttpData at its next resume; parts still queued are not
            // completed, so their callbacks never fire.
            isRunGetHttpData = false;
        }

        public static MyHttpControl share()
        {
            return instanceMyHttpControl;
        }
        /// <summary>
        /// http ip
        /// </summary>
        public string Http_ip
        {
            set { http_ip = value; }
            get { return http_ip; }
        }
        /// <summary>
        /// http port
        /// </summary>
        public string Http_port
        {
            set { http_port = value; }
            get { return http_port; }
        }

        /// <summary>
        /// 拼接http地址
        /// </summary>
        /// <param name="url">后续地址</param>
        /// <returns>拼接地址</returns>
        private string spliceUrl(string url)
        {
            string httpurl = string.Empty;
            httpurl += "http://";
            httpurl += http_ip;
            httpurl += ":";
            httpurl += http_port;
            int temp = url.IndexOf("/", 0, 1);
            if (temp < 0)
            {
                httpurl += "/";
            }
            httpurl += url;
            return httpurl;
        }

        /// <summary>
        /// 添加通过post提交连接异步处理
        /// </summary>
        /// <param name="url">加入的url地址</param>
        /// <param name="post">post信件</param>
        /// <param name="deleCallBack">回调方法</param>
        public void sendAsyncHttpPost(string url, JSONObject post, delegateHttpCallBackJsonObject deleCallBack)
        {
            // A null or empty url is dropped silently, so the callback is never called.
            if (url != null && url.Length > 0)
            {
                sendAsyncHttpFull(spliceUrl(url), MyHttpType.http_type_post, post, deleCallBack);
            }
        }

        /// <summary>
        /// Local reads skip spliceUrl and all cookie handling; the path goes to WWW unchanged, so
        /// it must already be a form WWW can open.
        /// </summary>
        public void sendAsyncHttpLocalFullPath(string fullpath, delegateHttpCallBackString deleCallBack)
        {
            if (fullpath != null && fullpath.Length > 0)
            {
                MyHttpDataPart temppart = new MyHttpDataPart(fullpath, deleCallBack);
                http_parts_add.Add(temppart);
            }
        }

        public void sendAsyncHttpLocalFileName(string filename, delegateHttpCallBackString deleCallBack)
        {
            if (filename != null && filename.Length > 0)
            {
                // Builds a path under StreamingAssets, e.g. "cfg.json" becomes streamingAssetsPath
                // + "/cfg.json".
                string fullpath = Application.streamingAssetsPath + "/" + filename;
                sendAsyncHttpLocalFullPath(fullpath, deleCallBack);
            }
        }

        /// <summary>
        /// 添加通过get提交连接异步处理
        /// </summary>
        /// <param name="url">加入的url地址</param>
        /// <param name="deleCallBack">回调方法</param>
        public void sendAsyncHttpGet(string url, delegateHttpCallBackJsonObject deleCallBack)
        {
            if (url != null && url.Length > 0)
            {
                sendAsyncHttpFull(spliceUrl(url), MyHttpType.http_type_get, null, deleCallBack);
            }
        }

        /// <summary>
        /// 添加连接异步处理
        /// </summary>
        /// <param name="fullurl">连接地址</param>
        /// <param name="type">http方式</param>
        /// <param name="post">post数据</param>
        /// <param name="deleCallBack">回调方法</param>
        public void sendAsyncHttpFull(string fullurl, MyHttpType type, JSONObject post, delegateHttpCallBackJsonObject deleCallBack)
        {
            // Unlike the get and post helpers, the full-URL overloads do no null or empty check
            // and use fullurl as given.
            Debug.Log("fullurl: " + fullurl);
            MyHttpDataPart temppart = new MyHttpDataPart(fullurl, type, post, deleCallBack);
            // New parts go to http_parts_add, not http_parts, because callbacks run inside the
            // foreach over http_parts, and adding to that list from a callback would throw during
            // enumeration.
            http_parts_add.Add(temppart);
        }

        /// <summary>
        /// 添加连接异步处理
        /// </summary>
        /// <param name="fullurl">连接地址</param>
        /// <param name="type">http方式</param>
        /// <param name="post">post数据</param>
        /// <param name="deleCallBack">回调方法</param>
        public void sendAsyncHttpFull(string fullurl, MyHttpType type, JSONObject post, delegateHttpCallBackString deleCallBack)
        {
            Debug.Log("fullurl: " + fullurl);
            MyHttpDataPart temppart = new MyHttpDataPart(fullurl, type, post, deleCallBack);
            http_parts_add.Add(temppart);
        }

        public void sendAsyncHttpFull(string fullurl, string post, delegateHttpCallBackString deleCallBack)
        {
            Debug.Log("fullurl: " + fullurl);
            MyHttpDataPart temppart = new MyHttpDataPart(fullurl, post, deleCallBack);
            http_parts_add.Add(temppart);
        }
        /// <summary>
        /// 添加连接异步处理
        /// </summary>
        /// <param name="fullurl">连接地址</param>
        /// <param name="filename">保存的文件名</param>
        /// <param name="deleCallBool">回调方法</param>
        public void sendAsyncHttpDownload(string fullurl, string filename, delegateHttpCallBackBool deleCallBool)
        {
            Debug.Log("fullurl: " + fullurl);
            // The file name travels with the part, which writes the response bytes through
            // MyFileRead.creatFileFromBytes.
            MyHttpDataPart temppart = new MyHttpDataPart(fullurl, filename, deleCallBool);
            http_parts_add.Add(temppart);
        }

        /// <summary>
        /// 运行http数据
        /// </summary>
        /// <returns>http数据</returns>
        IEnumerator getHttpData()
        {
            // Order per frame: update active parts, remove finished ones, then merge pending ones.
            // A part queued now is merged at the end of this step, builds its WWW on its first
            // update next frame, and is polled for completion from the frame after that.
            while (isRunGetHttpData)
            {
                foreach (MyHttpDataPart mhdp in http_parts)
                {
                    mhdp.updataHttpData();
                }
                // Iterates backwards so RemoveAt does not shift the indices still to be visited.
                for (int i = http_parts.Count - 1; i >= 0; i--)
                {
                    MyHttpDataPart mhdp = http_parts[i];
                    if (mhdp.IsCanDelete == true)
                    {
                        http_parts.RemoveAt(i);
                    }
                }
                foreach (MyHttpDataPart mhdp in http_parts_add)
                {
                    http_parts.Add(mhdp);
                }
                http_parts_add.Clear();
                // Any non-null yield value waits one frame, so the loop body runs once per frame.
                yield return 1;
            }
        }
    }
}
