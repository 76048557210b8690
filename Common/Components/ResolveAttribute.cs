using System;
using System.Web.Mvc;

namespace LiteBlog.Common.Components
{
    /// <summary>
    /// Fills the named component property of the controller from the dependency resolver before the
    /// action runs, when it is still empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public class ResolveAttribute : ActionFilterAttribute
    {
        public ResolveAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var controller = filterContext.Controller;
            var property = controller.GetType().GetProperty(PropertyName);
            if (property != null && property.GetValue(controller, null) == null)
            {
                property.SetValue(controller, DependencyResolver.Current.GetService(property.PropertyType), null);
            }
        }
    }
}
