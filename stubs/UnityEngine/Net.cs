// Stand-in for Unity's scene loading and WWW: scenes come from the host's builders; WWW posts for real through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene the host registered under this name at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public byte[] data => Encoding.UTF8.GetBytes(new FormUrlEncodedContent(fields).ReadAsStringAsync().Result);
        internal HttpContent Content => new FormUrlEncodedContent(fields);
    }

    /// <summary>
    /// A real HTTP POST, done when constructed (blocking, with a timeout). The setting WWW_HOSTS
    /// (host=127.0.0.1:port[,...]) sends the named hosts to this machine instead.
    /// </summary>
    public class WWW : IDisposable
    {
        public bool isDone { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url, WWWForm form)
        {
            var uri = new UriBuilder(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=');
                if (kv[0].Trim() != uri.Host) continue;
                string[] hp = kv[1].Trim().Split(':');
                uri.Scheme = "http"; uri.Host = hp[0]; uri.Port = int.Parse(hp[1]);
            }
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                HttpResponseMessage response = client.PostAsync(uri.Uri, form.Content).Result;
                if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e) { Debug.Log("WWW error: " + e.GetBaseException().Message); }
            isDone = true;
        }

        public void Dispose() { }
    }
}
