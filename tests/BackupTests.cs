using System;
using System.Net;
using System.Text.RegularExpressions;
using LiteBlog.Components;
using LiteBlog.Components.Enums;
using Xunit;

namespace LiteBlog.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// BACKUP_PORT, else 8091. The stub's own default is 8090, so it has to be started on the
        /// port used here.
        /// </summary>
        private static readonly string Service = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BACKUP_PORT") ?? "8091");

        /// <summary>Where the service sends the browser back to after a connect link.</summary>
        private static Uri Follow(string link)
        {
            var browser = new Site();
            browser.Get(link);
            return browser.Response.Headers.Location;
        }

        private static int Files(string token)
        {
            var client = new WebClient();
            client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            // One match per uploaded .zip file in the listing.
            return Regex.Matches(client.DownloadString(Service + "/files"), ".zip").Count;
        }

        private static string Json(string page, string name)
        {
            return Regex.Unescape(Regex.Match(page, "\"" + name + "\":\"([^\"]*)\"").Groups[1].Value);
        }

        [Fact]
        public void BackupComponentConnectsAndUploadsOrFails()
        {
            Site.UseNewDataFolder();
            BackupComp.Service = Service;
            var backup = new BackupComp();
            // Without a token from the service, a backup fails.
            Assert.Equal(MethodResult.BackupFailed, backup.Backup());
            var back = Follow(backup.GetRegisterUrl("http://blog/back", "s")).AbsoluteUri;
            var code = Regex.Match(back, "code=(\\w+)").Groups[1].Value;
            // The service appends code and state with "?" because the redirect address has no
            // query.
            Assert.Equal("http://blog/back?code=" + code + "&state=s", back);
            backup.GetAndSaveAccessToken("http://blog/back", code);
            Assert.Equal(MethodResult.BackupSuccessful, backup.Backup());
            Assert.Equal(1, Files(new SettingsComp().Load().AccessToken));
            // An unreachable service makes the backup report failure rather than throw.
            BackupComp.Service = "http://127.0.0.1:1";
            Assert.Equal(MethodResult.BackupFailed, backup.Backup());
        }

        [Fact]
        public void SettingsConnectsThenBacksUpOnDemandAndOnSchedule()
        {
            var site = new Site();
            site.SignIn();
            Assert.Contains("\"Result\":false", site.Get("Settings/Backup"));
            var link = Json(site.Get("Settings/Update"), "AccessLink");
            Assert.StartsWith(Service + "/authorize?", link);
            var back = Follow(link).AbsoluteUri;
            var other = new Site();
            other.SignIn();
            other.Get("Settings/Update");
            // The callback works only in the session that asked for the link, and only with its
            // state unaltered.
            Assert.Contains("something went wrong", other.Get(back));
            Assert.Contains("something went wrong", site.Get(back.Replace("state=", "state=x")));
            site.Get(back);
            Assert.Equal("/Settings/Update", site.Response.Headers.Location.OriginalString);
            var page = site.Get("Settings/Update");
            // Once connected, no connect link is offered any more.
            Assert.Equal("", Json(page, "AccessLink"));
            Assert.Contains("\"Result\":true", site.Get("Settings/Backup"));
            var token = Json(page, "AccessToken");
            Assert.Equal(1, Files(token));
            // The scheduled run uploads only while ShouldBackup is on: one upload here, plus the
            // one on demand, gives two.
            foreach (var on in new[] { false, true })
            {
                site.Post("Settings/Update", "Name", Json(page, "Name"), "PostCount", "5", "Skin", "Green", "TimeZone", Json(page, "TimeZone"), "ShouldBackup", on.ToString());
                site.Get("Schedule/Backup");
            }
            Assert.Equal(2, Files(token));
        }
    }
}
