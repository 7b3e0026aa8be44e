// Stand-in for Unity's web requests and scene manager (not the real ones): UnityWebRequest and WWW
// make real HTTP calls with HttpClient (the frame loop waits for them, so an answer takes one
// frame); SceneManager loads the scenes the host registered, at the end of the frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        /// <summary>Set on a failed connection or an HTTP status of 400 or more; the body is still kept.</summary>
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.Track(Task.Run(async () =>
            {
                try
                {
                    var msg = new HttpRequestMessage(new HttpMethod(method), url);
                    var body = uploadHandler?.data;
                    if (body != null && body.Length > 0)
                    {
                        msg.Content = new ByteArrayContent(body);
                        if (headers.TryGetValue("Content-Type", out var type)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                    }
                    foreach (var h in headers)
                        if (h.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using var response = await Http.SendAsync(msg);
                    responseCode = (long)response.StatusCode;
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.bytes = bytes;
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = "Cannot connect to destination host (" + e.Message + ")"; }
                finally { isDone = true; op.isDone = true; }
            }));
            return op;
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>A GET request whose answer can be read as text, a texture or an audio clip.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;

        public WWW(string url)
        {
            request = new Networking.UnityWebRequest { url = url, downloadHandler = new Networking.DownloadHandlerBuffer() };
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;
        public bool isDone => request.isDone;
        public string error => request.error;
        public byte[] bytes => request.downloadHandler.data;
        public string text => request.downloadHandler.text;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AudioClip GetAudioClip() => AudioClip.FromWav(bytes);
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
