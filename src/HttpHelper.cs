using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// Form posts to the web API (announcements, version, account, pay and tracking pages).
/// </summary>
public class HttpHelper
{
    /// <summary>
    /// Posts parameters (may be null) as a form to url, off the main thread, through the proxy named by the
    /// http_proxy setting if there is one. The reply text, or "error" if the post fails or takes longer than timeout
    /// milliseconds, goes to callback on the main thread in a later frame. Returns at once with an empty string: the
    /// reply only comes through the callback.
    /// </summary>
    public static string CreatePostHttpResponse(string url, IDictionary<string, string> parameters, EventHandler callback, int timeout)
    {
        UpdateManager updateManager = UpdateManager.GetInstance();
        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        Task.Run(async () =>
        {
            string result;
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                if (!string.IsNullOrEmpty(proxy))
                {
                    handler.Proxy = new WebProxy(proxy);
                }
                using (HttpClient client = new HttpClient(handler))
                {
                    client.Timeout = TimeSpan.FromMilliseconds(timeout);
                    HttpContent form = new FormUrlEncodedContent(parameters ?? new Dictionary<string, string>());
                    HttpResponseMessage response = await client.PostAsync(url.Trim(), form);
                    response.EnsureSuccessStatusCode();
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error: POST " + url + " failed: " + e.Message);
                result = "error";
            }
            if (callback != null)
            {
                updateManager.DelayCallNextFrame(data => callback(data), result);
            }
        });
        return string.Empty;
    }
}
