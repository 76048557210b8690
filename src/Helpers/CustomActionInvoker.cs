/*
 * Runs the requested action through the standard MVC invoker and falls back to the controller's
 * PageNotFound action when no matching action is found.
 */
using System.Web.Mvc;
using System.Web.Mvc.Async;

namespace LiteBlog.Controllers.Helpers
{
    public class CustomActionInvoker : IActionInvoker
    {
        public bool InvokeAction(ControllerContext controllerContext, string actionName) {
            // The fallback runs only when the first call returns false; if PageNotFound is also
            // missing, false is returned.
            return invoker.InvokeAction(controllerContext, actionName) || invoker.InvokeAction(controllerContext, "PageNotFound");
        }

        private ControllerActionInvoker invoker = new System.Web.Mvc.ControllerActionInvoker();
    }
}
