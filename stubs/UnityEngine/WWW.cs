// Stand-in for the engine's WWW download: http(s) through HttpClient (or, when STUB_WWW_ROOT is set, from the
// file $STUB_WWW_ROOT/<host>/<path>), file:// from disk. Files are read at once and http runs on a task; the
// download counts as done on a later frame, so a coroutine yielding it waits at least one frame.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> task;
        readonly int startFrame;
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            startFrame = Time.frameCount;
            task = Fetch(url);
        }

        public string url { get; }

        static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            string root = Environment.GetEnvironmentVariable("STUB_WWW_ROOT");
            if (!string.IsNullOrEmpty(root))
                return File.ReadAllBytes(Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
            using var response = await http.GetAsync(uri);
            if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            return await response.Content.ReadAsByteArrayAsync();
        }

        public bool isDone => task.IsCompleted && Time.frameCount > startFrame;
        public override bool keepWaiting => !isDone;

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (m_Error == null && task.IsFaulted)
                {
                    var e = task.Exception.GetBaseException();
                    m_Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message;
                }
                return m_Error;
            }
        }

        public byte[] bytes => isDone && task.IsCompletedSuccessfully ? task.Result : new byte[0];
        public int bytesDownloaded => bytes.Length;
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        public void Dispose() { }
    }
}
