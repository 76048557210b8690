/*
 * Runs after a post-list action and, when the request comes from a crawler, swaps its result for a
 * crawler-specific view. The view is given the PostCollectionModel the action stored under
 * "posts".
 */
using LiteBlog.Components.Contracts;

namespace LiteBlog.Controllers.Filters
{
	using System.Web.Mvc;
	using Common.Components;
	using Common.Entities;
	using Models;

	public class CrawlerFilterForPosts : ActionFilterAttribute
	{
		public override void OnActionExecuted(ActionExecutedContext filterContext)
		{
			var controller = filterContext.Controller as BaseController;

			var isCrawler = controller.Request.Browser.Crawler;

			// facebook seems to not recognize itself as a crawler:
			if (controller.Request.UserAgent != null && controller.Request.UserAgent.Contains("facebookexternalhit"))
			{
				isCrawler = true;
			}

			if (isCrawler)
			{
				// HomeController.Index stores its model under this key. If an action stored
				// nothing here, the cast gives null and the view gets a null model.
				var posts = filterContext.RouteData.Values["posts"] as PostCollectionModel;
				var methodName = "Crawler" + filterContext.ActionDescriptor.ActionName;
				filterContext.Result = controller.GetViewResult(methodName, posts);
			}
			else
			{
				base.OnActionExecuted(filterContext);
			}
		}
	}
}
