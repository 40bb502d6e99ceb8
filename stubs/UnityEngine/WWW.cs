// Unity engine stand-in: WWW, a real HTTP GET through .NET's HTTP client, which honours the
// standard http_proxy setting.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) { Task.Run(() => Fetch(url)); }

        async Task Fetch(string url)
        {
            try
            {
                using (var response = await client.GetAsync(url))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>Gives the texture the size of the PNG received; the pixels are not decoded.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            var png = bytes;
            if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return;
            texture.Resize(BigEndian(png, 16), BigEndian(png, 20));
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        /// <summary>Releases the bytes received.</summary>
        public void Dispose() { data = new byte[0]; }

        /// <summary>As Unity encodes: spaces as '+', the rest as %xx.</summary>
        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8); }
    }
}
