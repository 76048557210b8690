/*
 * Shared MVC helpers. One extension flattens model-state errors into a list of messages. One
 * exception filter turns errors in AJAX actions into a JSON failure result. One action filter
 * rejects archive pages for months the archive component does not know.
 */
using LiteBlog.Common.Components;
using LiteBlog.Components;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Helpers;
using LiteBlog.Controllers.Resources;
using LiteBlog.Models;
using System.Collections.Generic;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Extensions {
    public static class ModelStateExtension {
        /// <summary>
        /// Collects every error message across all model-state entries, in the dictionary's
        /// enumeration order; the list is empty when there are no errors.
        /// </summary>
        public static List<string> Errors(this ModelStateDictionary modelStateDic) {
            List<string> Messages = new List<string>();

            foreach (var modelState in modelStateDic.Values) {
                foreach (var error in modelState.Errors) {
                    Messages.Add(error.ErrorMessage);
                }
            }

            return Messages;
        }
    }
}
namespace LiteBlog.Controllers.Filters {
    public class AjaxExceptionFilter : System.Web.Mvc.FilterAttribute, System.Web.Mvc.IExceptionFilter {
        public void OnException(System.Web.Mvc.ExceptionContext filterContext) {
        // An exception that another filter has already handled is left alone.
        if (filterContext.ExceptionHandled) {
            return;
        }
        Models.ResultModel resultModel = new Models.ResultModel {
            Result = false
        };
        if (filterContext.Exception != null) {
            Logger.Log("AjaxHandleErrorAttribute", filterContext.Exception);
            resultModel.Message = filterContext.Exception.Message;
        }
        // The cast needs a controller derived from BaseController, whose GetJsonResult replaces
        // the usual error response.
        var controller = filterContext.Controller as BaseController;
        filterContext.Result = controller.GetJsonResult(resultModel);
        // Marking the exception handled keeps MVC from showing its error page and makes later
        // filters of this kind skip it through the check above.
        filterContext.ExceptionHandled = true;
    }
    }
    public class ArchiveNotFoundFilter : System.Web.Mvc.ActionFilterAttribute {
        public override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext) {
        // year and month are unboxed from the action's arguments, so both must be present as ints.
        // Get takes month before year.
        int year = (int)filterContext.ActionParameters["year"];
        int month = (int)filterContext.ActionParameters["month"];
        ArchiveController archiveController = filterContext.Controller as ArchiveController;
        Common.Entities.ArchiveMonth archiveMonth = archiveController.ArchiveComponent.Get(month, year);
        if (archiveMonth == null) {
            filterContext.Result = archiveController.GetViewResult("PageNotFound", null);
            return;
        }
        // The month's name is stored as monthName in route data for the archive action to read.
        filterContext.RouteData.Values["monthName"] = archiveMonth.Name;
    }
    }
}
