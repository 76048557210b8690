using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using LiteBlog.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiteBlog.Tests
{
    /// <summary>A browser of the running site (test.sh starts it at SITE_URL).</summary>
    public class Site
    {
        public static readonly Uri BaseUrl = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8081/");

        private readonly HttpClient _client;

        public Site(string userAgent = null)
        {
            _client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = BaseUrl };
            if (userAgent != null)
            {
                _client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            }
        }

        public HttpResponseMessage Response { get; private set; }

        /// <summary>Points the components at a new, empty data folder (for tests that call them directly).</summary>
        public static void UseNewDataFolder()
        {
            ConfigComp.DataFolder = Path.Combine(Path.GetTempPath(), "blog-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>Signs in as the admin author, whom the first visit to /Admin creates.</summary>
        public void SignIn()
        {
            Get("Admin");
            Post("Admin/Login", "Name", "admin", "Password", "admin");
        }

        public string Get(string path)
        {
            Response = _client.GetAsync(path).Result;
            return Response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts to an action that asks for the anti-forgery token, as the admin pages' links do.</summary>
        public string PostWithToken(string path)
        {
            var token = Regex.Match(Get("Category/Manage"), "name=\"__RequestVerificationToken\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            return Post(path, "__RequestVerificationToken", token);
        }

        public string Post(string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < fields.Length; i += 2)
            {
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            return Post(path, new FormUrlEncodedContent(form));
        }

        public string Post(string path, HttpContent content)
        {
            Response = _client.PostAsync(path, content).Result;
            return Response.Content.ReadAsStringAsync().Result;
        }
    }
}
