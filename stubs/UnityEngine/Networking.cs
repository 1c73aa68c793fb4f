// Stand-in of the Unity engine for running these scripts headless: WWW and UnityWebRequest doing real HTTP GETs.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>An HTTP GET started at construction; results are read once isDone.</summary>
    public class WWW : IDisposable
    {
        internal static readonly HttpClient http = new HttpClient();
        readonly Task<(byte[] body, string error)> task;

        public WWW(string url)
        {
            this.url = url;
            task = Get(url);
        }

        internal static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                using (var r = await http.GetAsync(url).ConfigureAwait(false))
                {
                    var body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
                }
            }
            catch (Exception e) { return (new byte[0], e.InnerException?.Message ?? e.Message); }
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public byte[] bytes { get { return isDone ? task.Result.body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal Task<(byte[] body, string error)> task;
        public bool isDone { get { return task != null && task.IsCompleted; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(task.Result.body) : ""; } }
    }

    public class UnityWebRequest : IDisposable
    {
        string url;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public AsyncOperation Send()
        {
            downloadHandler.task = WWW.Get(url);
            return new AsyncOperation { check = () => downloadHandler.isDone };
        }

        /// <summary>
        /// Empty here, while Unity's UnityWebRequest.Dispose aborts the request and releases its
        /// native resources.
        /// </summary>
        public void Dispose() { }
    }
}
