// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers: real HTTP through HttpClient (with the
// proxy named by http_proxy), run off the frame thread and polled through isDone (done on a frame after the one that
// sent it, as in Unity, where the player loop reports it). WWW is built on it, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        static HttpClient client;
        static string clientProxy;
        static readonly object clientLock = new object();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        int sentFrame;
        internal string reason;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone => done && Time.frameCount > sentFrame;
        public float downloadProgress { get; private set; }
        public float uploadProgress { get; private set; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] });

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        // One client per proxy setting, so a run that changes http_proxy (a test's own server) is honoured.
        static HttpClient Client()
        {
            string p = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            lock (clientLock)
            {
                if (client == null || p != clientProxy)
                {
                    var h = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(p), Proxy = string.IsNullOrEmpty(p) ? null : new WebProxy(p) };
                    client = new HttpClient(h) { Timeout = Timeout.InfiniteTimeSpan };
                    clientProxy = p;
                }
                return client;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Interlocked.Increment(ref EngineHost.PendingDownloads);
            sentFrame = Time.frameCount;
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        async Task Run()
        {
            try
            {
                var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null)
                {
                    req.Content = new ByteArrayContent(uploadHandler.data);
                    if (uploadHandler.contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage resp = await Client().SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    uploadProgress = 1f;
                    responseCode = (long)resp.StatusCode;
                    reason = resp.ReasonPhrase;
                    long len = resp.Content.Headers.ContentLength ?? 0;
                    var ms = new MemoryStream();
                    var buf = new byte[81920];
                    using (Stream s = await resp.Content.ReadAsStreamAsync(cancel.Token))
                        for (int n; (n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0;)
                        {
                            ms.Write(buf, 0, n);
                            if (len > 0) downloadProgress = Math.Min(1f, (float)ms.Length / len);
                        }
                    if (downloadHandler != null) downloadHandler.bytes = ms.ToArray();
                    if (responseCode >= 400) { isHttpError = true; error = "HTTP/1.1 " + responseCode + " " + reason; }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request aborted" : e.Message;
            }
            finally
            {
                downloadProgress = 1f;
                done = true;
                Interlocked.Decrement(ref EngineHost.PendingDownloads);
            }
        }

        public void Dispose() { if (!done) cancel.Cancel(); }
    }
}
