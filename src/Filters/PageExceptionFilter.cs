/*
 * Turns an unhandled action exception into the controller's error page. It logs the exception and
 * marks it handled so that later exception filters skip it.
 */
namespace LiteBlog.Controllers.Filters
{
	using System;
	using System.Web.Mvc;
	using Common.Components;

	public class PageExceptionFilter : FilterAttribute, IExceptionFilter
	{
		public void OnException(ExceptionContext filterContext)
		{
			// An exception that another filter already handled keeps that filter's result.
			if (filterContext.ExceptionHandled)
			{
				return;
			}

			if (filterContext.Exception != null)
			{
				Logger.Log("ViewHandleErrorAttribute", filterContext.Exception);
			}

			var controller = filterContext.Controller as BaseController;
			filterContext.Result = controller.ErrorPage(filterContext.Exception);
			filterContext.ExceptionHandled = true;
		}
	}
}
