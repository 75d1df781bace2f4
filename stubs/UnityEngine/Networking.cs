// Stand-in for the Unity engine: web requests over real HTTP, and analytics that log each call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value ?? ""; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
        internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
    }

    /// <summary>Done when the constructor returns; a request that fails leaves text empty.</summary>
    public class WWW
    {
        public string text = "";
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            // The download blocks the constructor, so isDone is true at once, whereas Unity's WWW
            // returns at once and downloads in the background.
            try { text = Networking.UnityWebRequest.client.GetStringAsync(url).GetAwaiter().GetResult(); }
            catch (Exception) { }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage request;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            request = new HttpRequestMessage(method, url) { Content = content };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(HttpMethod.Post, uri, formData.Content()); }

        public void SetRequestHeader(string name, string value) { request.Headers.TryAddWithoutValidation(name, value); }

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.SendAsync(request);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    isError = true;
                    error = e.Message;
                }
                op.isDone = true;
            });
            return op;
        }

        public void Dispose() { request.Dispose(); }
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }

    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // This only logs the event to the console, while Unity Analytics sends it to its
            // service.
            Debug.Log("Analytics.CustomEvent " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }

        public static void SetUserGender(Gender gender) { Debug.Log("Analytics.SetUserGender " + gender); }
        public static void SetUserBirthYear(int birthYear) { Debug.Log("Analytics.SetUserBirthYear " + birthYear); }
    }
}
