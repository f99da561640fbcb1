// Stands in for the Android host (Android.Webkit): LoadUrl fetches the page over HTTP and keeps its address and text; nothing is rendered.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;

namespace Android.Webkit
{
    public partial class WebView : Android.Views.ViewGroup
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>Page loads still under way; the host waits for them before it reads the screen.</summary>
        public static int Pending;
        public WebView(Context context) : base(context) { }
        WebViewClient client = new WebViewClient();
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        /// <summary>The page's HTML as loaded.</summary>
        public string Html { get; private set; }
        public void SetWebViewClient(WebViewClient c) => client = c ?? new WebViewClient();
        public void LoadUrl(string url)
        {
            Url = url;
            client.OnPageStarted(this, url, null);
            Interlocked.Increment(ref Pending);
            // The page is only fetched as text: no script runs, whatever JavaScriptEnabled says,
            // and a failed fetch leaves Html empty yet still finishes the page, with no error
            // callback as Android gives.
            http.GetStringAsync(url).ContinueWith(t => Android.StandIn.Device.Post(() =>
            {
                Interlocked.Decrement(ref Pending);
                if (Url != url) return;
                Html = t.IsCompletedSuccessfully ? t.Result : "";
                client.OnPageFinished(this, url);
            }));
        }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl; Html = data ?? "";
            client.OnPageFinished(this, baseUrl);
        }
        /// <summary>The page's links, in order.</summary>
        public string[] Links
        {
            get
            {
                var m = Regex.Matches(Html ?? "", "href\\s*=\\s*[\"']([^\"']+)[\"']", RegexOptions.IgnoreCase);
                var r = new string[m.Count];
                for (int i = 0; i < r.Length; i++) r[i] = System.Net.WebUtility.HtmlDecode(m[i].Groups[1].Value);
                return r;
            }
        }
        /// <summary>The user follows link <paramref name="index"/>: the client may take it over, else the page loads it.</summary>
        public void FollowLink(int index)
        {
            var links = Links;
            if (index < 0 || index >= links.Length) return;
            string url = links[index];
            if (Url != null && Uri.TryCreate(new Uri(Url), url, out var abs) && !url.Contains(':')) url = abs.ToString();
            if (!client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url))) LoadUrl(url);
        }
        public override string StandInText
        {
            get
            {
                string text = Regex.Replace(Html ?? "", "<(script|style)[^>]*>.*?</\\1>|<[^>]+>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                text = Regex.Replace(System.Net.WebUtility.HtmlDecode(text), "\\s+", " ").Trim();
                return (Url != null ? Url + ": " : "") + (text.Length > 300 ? text.Substring(0, 300) + "..." : text);
            }
        }
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public interface IWebResourceRequest { Android.Net.Uri Url { get; } }
    class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url) { Url = Android.Net.Uri.Parse(url); }
        public Android.Net.Uri Url { get; }
    }
}
