/*
 * Reads a message by reflection. For example, "PostController" maps to
 * LiteBlog.Controllers.Resources.PostMessages, and the static non-public property named after the
 * result value is returned.
 */
using System;
using System.Reflection;

namespace LiteBlog.Controllers.Helpers
{
	using Components.Enums;

	internal class MessageHelper
	{
		public static string GetMessage(string controller, MethodResult result)
		{
			var controllerName = controller.Replace("Controller", "Messages");
			var resourceType = Type.GetType("LiteBlog.Controllers.Resources." + controllerName);
			var resource = resourceType.GetProperty(result.ToString(), BindingFlags.Static | BindingFlags.NonPublic);
			return (string)resource.GetValue(null, null);
		}
	}
}
