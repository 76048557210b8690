/*
 * Writes one sitemap file per call for the chosen kind. It gathers site-relative paths from the
 * page, blog or category component and resolves each against the root of the current request. It
 * then saves them as a sitemaps.org urlset at the site root, named after the enum value in lower
 * case. Any exception, such as a missing request, is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>
    /// Writes a sitemaps.org file of each kind at the site root (e.g. postsitemap.xml). The site has no
    /// page per author, so the author sitemap holds the blog's home page, where their posts show.
    /// </summary>
    public class SiteMapComp : ISiteMapComp
    {
        public bool Generate(SiteMapType type)
        {
            try
            {
                // A type no case handles leaves this list empty and writes a urlset with no
                // entries.
                var paths = new List<string>();
                switch (type)
                {
                    case SiteMapType.PageSitemap:
                        // Only published pages are listed. Page and category ids are escaped, so
                        // "a b" gives "a%20b".
                        paths = new PageComp().GetPagesInHeaderMenu().Select(p => "Page/Index/" + Uri.EscapeDataString(p.FileId)).ToList();
                        break;
                    case SiteMapType.PostSitemap:
                        paths = new BlogComp().GetPublished().Select(p => "Post/Index/" + p.FileID).ToList();
                        break;
                    case SiteMapType.CategorySitemap:
                        paths = new CategoryComp().Get().Select(c => "Category/Index/" + Uri.EscapeDataString(c.CatID)).ToList();
                        break;
                    case SiteMapType.AuthorSitemap:
                        // An empty path resolves to the site root itself.
                        paths.Add(string.Empty);
                        break;
                }
                XNamespace ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
                var root = new Uri(HttpContext.Current.Request.Url, "/");
                // Paths have no leading slash and root ends in "/", so "Post/Index/7" resolves to
                // the root followed by Post/Index/7.
                var urls = paths.Select(p => new XElement(ns + "url", new XElement(ns + "loc", new Uri(root, p))));
                // PostSitemap gives "~/postsitemap.xml". Saving replaces any file already there.
                new XDocument(new XElement(ns + "urlset", urls)).Save(HostingEnvironment.MapPath("~/" + type.ToString().ToLowerInvariant() + ".xml"));
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Sitemap " + type, e);
                return false;
            }
        }
    }
}
