/*
 * Supplies MVC's services and controllers by hand. It returns a new object on every call, building
 * controllers from their constructors with each argument resolved recursively through this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Helpers;

namespace LiteBlog.Web
{
    /// <summary>
    /// Gives each component contract its class (IBlogComp is served by BlogComp), builds the controllers
    /// with their constructors' components and the settings component, and gives them the action
    /// invoker that shows PageNotFound for an unknown action.
    /// </summary>
    public class Resolver : IDependencyResolver
    {
        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IActionInvoker))
            {
                return new CustomActionInvoker();
            }
            if (serviceType == typeof(IAuthenticationHelper))
            {
                return new AuthenticationHelper();
            }
            // Any interface in the contracts namespace maps by dropping the leading I:
            // ISettingsComp gives LiteBlog.Components.SettingsComp. That class needs a public
            // parameterless constructor, and a missing class yields null.
            if (serviceType.IsInterface && serviceType.Namespace == typeof(IComp<,>).Namespace)
            {
                var type = typeof(IComp<,>).Assembly.GetType("LiteBlog.Components." + serviceType.Name.Substring(1));
                return type != null ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Controller).IsAssignableFrom(serviceType) && !serviceType.IsAbstract)
            {
                // The constructor with the most parameters wins. Each argument is resolved here,
                // and one that cannot be resolved is passed as null.
                var constructor = serviceType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
                var controller = constructor.Invoke(constructor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray());
                var baseController = controller as BaseController;
                if (baseController != null)
                {
                    // Set after construction, so the settings component is not yet available
                    // inside a controller's constructor.
                    baseController.SettingsComponent = GetService<ISettingsComp>();
                }
                return controller;
            }
            // Null tells MVC to fall back to its own default for that type.
            return null;
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            // No type has extra registered implementations, so MVC's multi-service lookups find
            // none here.
            return Enumerable.Empty<object>();
        }
    }
}
