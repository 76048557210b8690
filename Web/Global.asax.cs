/*
 * Runs once when the web application starts. It maps the default route, installs Resolver for MVC,
 * and caches site-wide values in application state before any request runs.
 */
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Web
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Requests for .axd handlers skip routing.
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // "/" maps to Home/Index, and "/Post/Index/7" maps to the Post controller's Index with
            // id "7".
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });

            var resolver = new Resolver();
            DependencyResolver.SetResolver(resolver);

            // bool.Parse throws when IsSite is missing or is not true or false, which stops the
            // application from starting.
            Application["IsSite"] = bool.Parse(ConfigurationManager.AppSettings["IsSite"]);
            Application["Site"] = ConfigurationManager.AppSettings["Site"];
            Application["Skin"] = resolver.GetService<ISettingsComp>().Load().Skin;
            // Preloading Stat lets StatComp find the shared counts in application state from the
            // first request.
            Application["Stat"] = resolver.GetService<IStatComp>().Load();
        }
    }
}
