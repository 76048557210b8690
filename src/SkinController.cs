/*
 * Builds stylesheets on request. Blog and Admin read the common dynamic CSS file and an area file,
 * substitute skin variables into both, and return them joined as UTF-8 text/css. Change stores the
 * chosen skin id in a cookie.
 */
using LiteBlog.Common.Components;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
namespace LiteBlog.Controllers
{
    public class SkinController :
        BaseController, ISkinController
    {
        public SkinController()
        {
        }
        #region Style methods
        public ActionResult Blog()
        {
            var skin = SkinHelper.GetSkin();
            var variables = SkinHelper.GetVariablesForBlog(skin);

            var bytes = GetBytes("common.dynamic", "blog", variables);
            return File(bytes, "text/css");
        }
        public ActionResult Admin()
        {
            var skin = SkinHelper.GetSkin();
            var variables = SkinHelper.GetVariablesForAdmin(skin);

            var bytes = GetBytes("common.dynamic", "admin", variables);
            return File(bytes, "text/css");
        }

        [HttpPost]
        public ActionResult Change(string id)
        {
            // Without a request or a cookie collection nothing is stored, but the same empty JSON
            // answer is returned.
            if (Request != null && Request.Cookies != null)
            {
                var cookie = Request.Cookies["Skin"];
                // A new cookie is created with a one-month lifetime; an existing one only has its
                // value replaced.
                if (cookie == null)
                {
                    cookie = new HttpCookie("Skin", id);
                    cookie.Expires = DateTime.Now.AddMonths(1);
                    if (Response != null && Response.Cookies != null)
                    {
                        Response.Cookies.Add(cookie);
                    }
                }
                else
                {
                    cookie.Value = id;
                    if (Response != null)
                    {
                        Response.SetCookie(cookie);
                    }
                }
            }

            return Json(string.Empty, JsonRequestBehavior.AllowGet);
        }

        private byte[] GetBytes(
            string commonStyleFile, string areaStyleFile, List<KeyValuePair<string, string>> variables)
        {
            var commonStyle = GetString(commonStyleFile, variables);
            var areaStyle = GetString(areaStyleFile, variables);
            // Common rules come first, so area rules later in the output can override them.
            return Encoding.UTF8.GetBytes(commonStyle + areaStyle);
        }
        private string GetString(
            string styleFile, List<KeyValuePair<string, string>> variables)
        {
            var result = string.Empty;
            // Without a server utility the file is not read, and an empty string results.
            if (Server != null)
            {
                // For example, "blog" maps to ~/Content/blog.css.
                var path = Server.MapPath(string.Format("~/Content/{0}.css", styleFile));
                result = System.IO.File.ReadAllText(path);

                // Replacements run in list order on the growing result, so a value inserted by one
                // pair can be matched by a later key.
                foreach (var pair in variables)
                {
                    result = result.Replace(pair.Key, pair.Value);
                }
            }
            return result;
        }
        #endregion
        public void ResolveComponents()
        {
        }
    }
}
