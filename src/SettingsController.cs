/*
 * Serves the admin settings screen and its AJAX actions. GET Update serializes the stored
 * settings, option lists and action links into one JSON payload. While no access token is stored,
 * it also adds a registration link carrying a random state that is kept in session. GetAccessCode
 * accepts the returned code only when that state matches, then redirects to Update. The other
 * actions upload a background image, run a backup or generate site maps, and each answers with
 * JSON.
 */
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
namespace LiteBlog.Controllers
{
    public class SettingsController :
        BaseController, ISettingsController
    {
        /// <summary>
        /// Session key for the one-time state value that links the registration link issued by GET
        /// Update to the later GetAccessCode callback.
        /// </summary>
        private static readonly string StateKey = "BackupState";

        public SettingsController(
            IBackupComp backupComp,
            IDocumentComp documentComp)
        {
            BackupComponent = backupComp;
            DocumentComponent = documentComp;
        }
        public IBackupComp BackupComponent { set; get; }
        public IDocumentComp DocumentComponent { set; get; }
        public ISiteMapComp SiteMapComponent { set; get; }
        private string RedirectUrl
        {
            get
            {
                var urlHelper = new UrlHelper(Request.RequestContext);
                // Absolute URL of GetAccessCode using the http scheme; the same value is passed
                // both when requesting the link and when exchanging the code.
                return urlHelper.Action("GetAccessCode", "Settings", null, "http");
            }
        }

        [HttpGet]
        [Authorize]
        [PageExceptionFilter]
        [Resolve("BackupComponent")]
        public ActionResult Update()
        {
            var model = SettingsComponent.Load();
            var serializer = new JavaScriptSerializer();
            dynamic timeZonesJson = from tzi in TimeZoneInfo.GetSystemTimeZones()
                                    select new ListOptionModel(tzi.Id, tzi.DisplayName);
            dynamic skinJson = from s in Enum.GetNames(typeof(Skin))
                               select new ListOptionModel(s, s);
            // Enumerable.Range(1, 20) yields 1 through 20, and each number is used as both value
            // and label.
            dynamic publishJson = from i in Enumerable.Range(1, 20)
                                  select new ListOptionModel(i.ToString(), i.ToString());

            dynamic accessLinkJson = string.Empty;
            // The registration link is produced only while no token is stored; otherwise
            // AccessLink stays an empty string.
            if (string.IsNullOrEmpty(model.AccessToken))
            {
                // The "N" format gives 32 hex digits without hyphens, and a new state replaces any
                // earlier one in session.
                var state = Guid.NewGuid().ToString("N");
                Session[StateKey] = state;
                accessLinkJson = BackupComponent.GetRegisterUrl(RedirectUrl, state);
            }
            dynamic backupLinkJson = Url.Action("Backup");
            dynamic generateJson = Url.Action("Generate");
            ViewBag.Json = serializer.Serialize(new 
            {
                Model = model,
                TimeZones = timeZonesJson,
                Skins = skinJson,
                PublishTimes = publishJson,
                AccessLink = accessLinkJson,
                BackupLink = backupLinkJson,
                GenerateLink = generateJson,
            });
            return View("Update", GetAdminLayout());
        }

        [HttpPost]
        [Authorize]
        [ValidateFilter]
        [AjaxExceptionFilter]
        public ActionResult Update(Settings settings)
        {
            #region Copy fields
            // The key, secret and token are taken from the stored settings, so the save keeps the
            // stored values whatever the posted form holds for them.
            var setInDb = SettingsComponent.Load();
            settings.AppKey = setInDb.AppKey;
            settings.AppSecret = setInDb.AppSecret;
            settings.AccessToken = setInDb.AccessToken;
            #endregion

            var result = SettingsComponent.Save(settings);
            var resultModel = GetResultModel(result, null);
            return Json(resultModel);
        }
        [HttpPost]
        [Authorize]
        [Resolve("DocumentComponent")]
        public ActionResult Upload()
        {
            var result = string.Empty;

            // Only the first posted file is used; with no file or an empty one, the response is an
            // empty JSON string.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                var file = Request.Files[0];
                if (file.ContentLength > 0)
                {
                    var doc = DocumentComponent.GetNew(file.FileName);
                    file.SaveAs(doc.PhysicalPath);
                    // The virtual path is stored as the background setting, while the client gets
                    // it app-absolute: for example, ~/x.png under root / becomes /x.png.
                    SettingsComponent.Update(SettingType.Background, doc.VirtualPath);
                    result = VirtualPathUtility.ToAbsolute(doc.VirtualPath);
                }
            }
            return Json(result);
        }

        [PageExceptionFilter]
        [HttpGet]
        [Resolve("BackupComponent")]
        public ActionResult GetAccessCode(string code, string state)
        {
            // A null state never matches, and a missing session entry casts to null, so the
            // callback needs the state saved by GET Update.
            if (state != null && state == (string)Session[StateKey])
            {
                // Removing the state before the exchange means each state can be used only once.
                Session.Remove(StateKey);
                BackupComponent.GetAndSaveAccessToken(RedirectUrl, code);
                return RedirectToAction("Update");
            }

            throw new Exception("Some cross site scripting attack, take care!!!");
        }

        [Resolve("BackupComponent")]
        [HttpGet]
        [AjaxExceptionFilter]
        public ActionResult Backup()
        {
            var result = BackupComponent.Backup();
            var resultModel = GetResultModel(result);
            // AllowGet is needed because this is an HTTP GET action, and MVC refuses a JSON result
            // on GET without it.
            return Json(resultModel, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        [AjaxExceptionFilter]
        [Resolve("SiteMapComponent")]
        public ActionResult Generate()
        {
            // The && chain short-circuits: if one site map fails, the later ones are not generated
            // and the result is false.
            var result = SiteMapComponent.Generate(SiteMapType.PageSitemap)
                && SiteMapComponent.Generate(SiteMapType.PostSitemap)
                && SiteMapComponent.Generate(SiteMapType.CategorySitemap)
                && SiteMapComponent.Generate(SiteMapType.AuthorSitemap);
            var code = result ? MethodResult.BackupSuccessful :
                MethodResult.BackupFailed;
            var resultModel = GetResultModel(code);
            return Json(resultModel, JsonRequestBehavior.AllowGet);
        }

        [Resolve("SiteMapComponent")]
        [Resolve("DocumentComponent")]
        [Resolve("BackupComponent")]
        public void ResolveComponents()
        {
        }
    }
}
