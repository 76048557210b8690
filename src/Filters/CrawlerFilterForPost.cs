/*
 * Runs after a single-post action and, when the request comes from a crawler, replaces the
 * action's result with a crawler-specific view. The view is given the Post that the action left in
 * route data under "post".
 */
using LiteBlog.Components.Contracts;

namespace LiteBlog.Controllers.Filters
{
	using System.Web.Mvc;
	using Common.Components;
	using Common.Entities;

	public class CrawlerFilterForPost : ActionFilterAttribute
	{
		public override void OnActionExecuted(ActionExecutedContext filterContext)
		{
			var controller = filterContext.Controller as BaseController;

			// The Facebook user-agent check below can only turn this to true. It never clears a
			// crawler flag the browser capabilities already set.
			var isCrawler = controller.Request.Browser.Crawler;

			// facebook seems to not recognize itself as a crawler:
			if (controller.Request.UserAgent != null && controller.Request.UserAgent.Contains("facebookexternalhit"))
			{
				isCrawler = true;
			}

			if (isCrawler)
			{
				var post = filterContext.RouteData.Values["post"] as Post;
				// The view name is the action name prefixed with "Crawler", so an action named
				// Show renders CrawlerShow.
				var methodName = "Crawler" + filterContext.ActionDescriptor.ActionName;
				filterContext.Result = controller.GetViewResult(methodName, post);
			}
			else
			{
				base.OnActionExecuted(filterContext);
			}
		}
	}
}
