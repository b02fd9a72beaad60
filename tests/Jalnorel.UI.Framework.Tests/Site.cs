/*
 * Sends requests to the running example site through one HttpClient. Every request goes to one
 * base URL, and the Host header names the site that is wanted. Cookies carry over between calls,
 * and redirects are returned rather than followed.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Jalnorel.UI.Framework.Tests
{
    /// <summary>
    /// The example site that tests/run.sh starts: requests go to it with the host of the site asked for.
    /// </summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8089";

        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient _client;

        public Site()
        {
            _client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };
        }

        public HttpResponseMessage Send(HttpMethod method, string path, string host = "site-a.test", HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, Url + path) { Content = content };
            request.Headers.Host = host;
            // This blocks on the async call, so if the site hangs the test fails only when the
            // three-minute timeout runs out.
            return _client.SendAsync(request).Result;
        }

        public string Get(string path, string host = "site-a.test")
        {
            return Send(HttpMethod.Get, path, host).Content.ReadAsStringAsync().Result;
        }
    }
}
