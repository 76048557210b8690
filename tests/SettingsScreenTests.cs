using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace LiteBlog.Tests
{
    public class SettingsScreenTests
    {
        private static string Field(string json, string name)
        {
            return Regex.Match(json, "\"" + name + "\":\"([^\"]*)\"").Groups[1].Value;
        }

        private static string Clock(string zone)
        {
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, zone).ToString("hh:mm");
        }

        private static void Restore(Site site, string zone)
        {
            site.Post("Settings/Update", "Name", "My Blog", "PostCount", "5", "Skin", "Green", "TimeZone", zone);
        }

        [Fact]
        public void SavedSettingsShowAndTheBlogFollowsThem()
        {
            var site = new Site();
            site.SignIn();
            var page = site.Get("Settings/Update");
            Assert.Contains("name=\"PostCount\"", page);
            Assert.Contains("\"PublishTimes\":[{\"Value\":\"1\"", page);
            Assert.Contains("\"Skins\":[{\"Value\":\"Red\"", page);
            Assert.Contains("{\"Value\":\"Asia/Kolkata\"", page);
            var zone = Field(page, "TimeZone");
            var other = zone == "Asia/Kolkata" ? "America/New_York" : "Asia/Kolkata";
            var ids = new List<string>();
            try
            {
                Assert.Contains("The Name field is required.", site.Post("Settings/Update", "Name", "", "PostCount", "5"));
                Assert.Contains("Settings saved successfully.", site.Post("Settings/Update", "Name", "Renamed", "Tagline", "Lines",
                    "PostCount", "1", "Skin", "Blue", "TimeZone", other, "AccessToken", "forged"));
                Assert.DoesNotContain("forged", site.Get("Settings/Update"));
                var title = site.Get("Home/Title");
                Assert.Contains("Renamed", title);
                Assert.Contains("Lines", title);
                Assert.Contains("#0070BB", new Site().Get("Skin/Blog"));
                for (var i = 0; i < 2; i++)
                {
                    ids.Add(Field(site.Post("Post/Publish", "Title", "Old " + i, "Time", "2001-01-01"), "Data"));
                }
                Assert.Single(Regex.Matches(site.Get("Archive/GetMore?year=2001&month=1&page=0"), "\"Title\""));
                var clock = Clock(other);
                var saved = site.Post("Post/Save", "Title", "Zone");
                ids.Add(Field(saved, "Data"));
                Assert.True(saved.Contains(clock) || saved.Contains(Clock(other)), saved);
            }
            finally
            {
                ids.ForEach(id => site.PostWithToken("Post/Delete/" + id));
                Restore(site, zone);
            }
        }

        [Fact]
        public void UploadedBackgroundShowsOnTheBlog()
        {
            var site = new Site();
            Func<HttpContent> upload = () => new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 71, 73, 70 }), "file", "back.gif" } };
            site.Post("Settings/Upload", upload());
            Assert.Equal(HttpStatusCode.Found, site.Response.StatusCode);
            var admin = new Site();
            admin.SignIn();
            var path = admin.Post("Settings/Upload", upload()).Trim('"');
            try
            {
                Assert.Equal("GIF", site.Get(path));
                Assert.Contains("background-image: url(\"" + path + "\")", site.Get("Home/Title"));
            }
            finally
            {
                Restore(admin, Field(admin.Get("Settings/Update"), "TimeZone"));
            }
        }

        [Fact]
        public void SkinStylesFollowTheVisitorsChoice()
        {
            var site = new Site();
            Assert.Contains("/Skin/Change/Red", site.Get("Home/Title"));
            site.Post("Skin/Change/Red");
            var blog = site.Get("Skin/Blog");
            Assert.Contains("header { background: #ED1C24;", blog);
            Assert.Contains(".comment { background: #FFF0F5;", blog);
            var admin = site.Get("Skin/Admin");
            Assert.Contains("a:hover { color: yellow; }", admin);
            Assert.Contains("background: lightcoral;", admin);
            Assert.DoesNotMatch("@@@\\w+@@@", blog + admin);
        }

        [Fact]
        public void GenerateWritesTheFourSitemaps()
        {
            var site = new Site();
            site.SignIn();
            Assert.Contains("The operation completed successfully.", site.Get("Settings/Generate"));
            foreach (var kind in new[] { "page", "post", "category", "author" })
            {
                Assert.Contains("sitemaps.org", site.Get(kind + "sitemap.xml"));
            }
        }
    }
}
