/*
 * Connects the blog to a backup service and uploads a zip of the data folder to it. GetRegisterUrl
 * makes up a client id and secret on first use, saves them, and builds the authorize address.
 * After the service sends back a code, GetAndSaveAccessToken trades it at /token for an access
 * token kept in the settings. Backup then posts the zip to /upload with that token as a bearer
 * header.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>
    /// Backs the data folder up to the backup service (Web.config's BackupService), which the blog
    /// connects to OAuth2-code style under a client id and secret it makes up on its first connect.
    /// </summary>
    public class BackupComp : IBackupComp
    {
        private static string _service;
        private readonly SettingsComp _settings = new SettingsComp();

        /// <summary>The service's address: the BackupService setting; settable.</summary>
        public static string Service
        {
            // Once set, the value overrides the Web.config setting; setting it to null falls back
            // to the config again.
            get { return _service ?? WebConfigurationManager.AppSettings["BackupService"]; }
            set { _service = value; }
        }

        public string GetRegisterUrl(string redirectUrl, string state)
        {
            var settings = _settings.Load();
            if (string.IsNullOrEmpty(settings.AppKey))
            {
                // The pair is made only while AppKey is empty, so later connects reuse the same
                // client id and secret.
                settings.AppKey = Guid.NewGuid().ToString("N");
                settings.AppSecret = Guid.NewGuid().ToString("N");
                _settings.Save(settings);
            }
            // Every part of the query is escaped, so a redirect URL or state holding '&' or '='
            // stays intact.
            return Service + "/authorize?client_id=" + Uri.EscapeDataString(settings.AppKey) + "&redirect_uri="
                + Uri.EscapeDataString(redirectUrl) + "&state=" + Uri.EscapeDataString(state);
        }

        public void GetAndSaveAccessToken(string redirectUrl, string code)
        {
            var settings = _settings.Load();
            using (var client = new WebClient())
            {
                // This posts the values form-encoded; a WebException from the service propagates
                // to the caller.
                var answer = client.UploadValues(Service + "/token", new NameValueCollection
                {
                    { "code", code },
                    { "client_id", settings.AppKey },
                    { "client_secret", settings.AppSecret },
                    { "redirect_uri", redirectUrl }
                });
                var json = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(answer));
                // The indexer throws KeyNotFoundException when the answer has no access_token, and
                // the settings are then left unsaved.
                settings.AccessToken = (string)json["access_token"];
            }
            _settings.Save(settings);
        }

        /// <summary>Uploads a zip of the data folder: BackupFailed without a token or when the service refuses or can't be reached.</summary>
        public MethodResult Backup()
        {
            var token = _settings.Load().AccessToken;
            if (string.IsNullOrEmpty(token))
            {
                return MethodResult.BackupFailed;
            }
            // A new temporary name per call keeps concurrent backups from writing the same zip.
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                // CreateFromDirectory needs the target file not to exist yet, which the fresh name
                // ensures.
                ZipFile.CreateFromDirectory(ConfigComp.DataFolder, zip);
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    client.UploadData(Service + "/upload", File.ReadAllBytes(zip));
                }
                return MethodResult.BackupSuccessful;
            }
            catch (WebException)
            {
                // Only web errors become BackupFailed; an I/O error while zipping propagates, with
                // the finally block still running.
                return MethodResult.BackupFailed;
            }
            finally
            {
                // File.Delete doesn't throw when the zip was never created.
                File.Delete(zip);
            }
        }
    }
}
