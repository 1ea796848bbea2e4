// Stand-in for UnityEngine.WWW and WWWForm: a download over UnityWebRequest (real HTTP, off the frame thread),
// usable as a coroutine yield (keepWaiting) and stepped by hand (MoveNext is true while not done).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url), null) { }
        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form), null) { }

        WWW(UnityWebRequest request, Dictionary<string, string> headers)
        {
            this.request = request;
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public bool isDone => request.isDone;
        public override bool keepWaiting => !isDone;
        public new bool MoveNext() => !isDone;
        public float progress => request.downloadProgress;
        public float uploadProgress => request.uploadProgress;

        // null while loading and on success; "<code> <reason>" for an HTTP error status.
        public string error => !isDone ? null : request.isHttpError ? request.responseCode + " " + request.reason : request.error;

        public byte[] bytes => isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        // A new texture on each read, as in Unity; bytes that are no image leave it blank.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        // A text escaped for a URL (spaces as '+').
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public void Dispose() => request.Dispose();
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                    sb.Append(sb.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
