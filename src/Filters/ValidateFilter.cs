/*
 * Stops an action whose model state is invalid and returns a JSON ResultModel listing the
 * model-state errors. A valid request runs the action unchanged.
 */
using System.Web.Mvc;
using LiteBlog.Controllers.Extensions;
using LiteBlog.Models;

namespace LiteBlog.Controllers.Filters
{
	public class ValidateFilter : ActionFilterAttribute
	{
		public override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			var controller = filterContext.Controller as BaseController;
			if (!controller.ModelState.IsValid)
			{
				var result = new ResultModel
					{ 
						Result = false,
						Message = "Please correct the following errors:",
						Errors = controller.ModelState.Errors()
					};

				// Setting Result before the action runs means the action body is skipped.
				filterContext.Result = controller.GetJsonResult(result);
			}

			base.OnActionExecuting(filterContext);
		}
	}
}
