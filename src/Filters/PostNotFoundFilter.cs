/*
 * Before a post action runs, checks that the post named by the "id" parameter exists. If it
 * doesn't, the action is skipped and the NotFound view is shown.
 */
namespace LiteBlog.Controllers.Filters
{
	using System.Web.Mvc;

	public class PostNotFoundFilter : ActionFilterAttribute
	{
		public override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			var actionParameters = filterContext.ActionParameters;
			// A missing "id" key throws, and a null id value throws on ToString.
			var id = actionParameters["id"].ToString();
			var controller = filterContext.Controller as PostController;
			var comp = controller.BlogComponent;
			string id2;
			
			if (!comp.PostExists(id, out id2))
			{
				filterContext.Result = controller.GetViewResult("NotFound", null);
			}
			else
			{
				// The id that PostExists reports back reaches the action through route data as
				// "id2".
				filterContext.RouteData.Values["id2"] = id2;
			}
		}
	}
}
