// Stand-in for the Unity engine's WWW and WWWForm: synchronous HTTP to the server stand-in (setting GAME_SERVER), and file reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    // The request is done before the constructor returns: src busy-waits on isDone on the main thread.
    public class WWW : IYieldWait
    {
        /// <summary>
        /// The five-second timeout makes a slow request end with the error "Request timeout",
        /// whereas Unity's WWW sets no such limit; isDone is always true here, where in Unity it
        /// stays false until the download ends.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };

        readonly string url;
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return true; } }
        bool IYieldWait.Done { get { return isDone; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            bytes = new byte[0];
            responseHeaders = new Dictionary<string, string>();
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://")) Http(postData, headers);
                else bytes = File.ReadAllBytes(LocalPath(url));
            }
            catch (Exception e) { error = e is OperationCanceledException ? "Request timeout" : e.Message; }
        }

        // jar:file://<dataPath>!/assets/<name> is the Android package's StreamingAssets; file:// and plain paths are files.
        static string LocalPath(string url)
        {
            int assets = url.IndexOf("!/assets/");
            if (url.StartsWith("jar:file://") && assets >= 0) return Path.Combine(Application.streamingAssetsPath, url.Substring(assets + 9));
            return url.StartsWith("file://") ? url.Substring(7) : url;
        }

        // Works like a hosts file: scheme, host and port become the server stand-in's; path and query stay.
        static Uri ServerUri(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            return new Uri(new Uri(string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server), new Uri(url).PathAndQuery);
        }

        void Http(byte[] postData, Hashtable headers)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Cannot resolve destination host"; return; }
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, ServerUri(url));
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
                    if (!key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.Headers.TryAddWithoutValidation(key, value);
                    else if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(key, value);
                }
            using (HttpResponseMessage response = client.Send(request))
            {
                var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                bytes = body.ToArray();
                foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }
    }
}
