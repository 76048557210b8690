/*
 * Looks up the requesting device in WURFL by user agent and returns its maximum image width. When
 * the manager is null, no device is found or the value isn't an integer, it falls back to 768.
 * Resolution, image height and viewport are read only so they can be logged together with the
 * width.
 */
using LiteBlog.Common.Components;
using WURFL;

namespace LiteBlog.Controllers.Helpers
{	
	internal class DeviceHelper
	{
		private static readonly string ViewportWidthCapability = "viewport_width";
		private static readonly string ResolutionWidthCapability = "resolution_width";
		private static readonly string ResolutionHeightCapability = "resolution_height";
		private static readonly string ImageWidthCapability = "max_image_width";
		private static readonly string ImageHeightCapability = "max_image_height";

		private static readonly int DefaultWidth = 768;
		private static readonly int DefaultHeight = 1024;

		internal static int GetDeviceWidth(IWURFLManager manager, string userAgent)
		{
			// A null manager returns the default at once, without logging anything.
			if (manager == null)
			{
				return DefaultWidth;
			}

			var resolutionWidth = DefaultWidth;
			var resolutionHeight = DefaultHeight;
			var imageWidth = DefaultWidth;
			var imageHeight = DefaultHeight;
			var viewportWidth = string.Empty;

			// MatchMode.Accuracy asks WURFL for its most precise match rather than its fastest.
			var device = manager.GetDeviceForRequest(userAgent, MatchMode.Accuracy);

			if (device != null)
			{
				var resolutionWidthValue = device.GetCapability(ResolutionWidthCapability);
				var resolutionHeightValue = device.GetCapability(ResolutionHeightCapability);
				var imageWidthValue = device.GetCapability(ImageWidthCapability);
				var imageHeightValue = device.GetCapability(ImageHeightCapability);
				viewportWidth = device.GetCapability(ViewportWidthCapability);

				// TryParse sets its out value to 0 on failure, so each branch has to restore the
				// default. For example, an empty max_image_width parses to 0 and is then reset to
				// 768.
				if (!int.TryParse(resolutionWidthValue, out resolutionWidth))
				{
					resolutionWidth = DefaultWidth;
				}

				if (!int.TryParse(resolutionHeightValue, out resolutionHeight))
				{
					resolutionHeight = DefaultHeight;
				}

				if (!int.TryParse(imageWidthValue, out imageWidth))
				{
					imageWidth = DefaultWidth;
				}

				if (!int.TryParse(imageHeightValue, out imageHeight))
				{
					imageHeight = DefaultHeight;
				}
			}

			// With no device found, the device field in this log line is empty and every number is
			// a default.
			var details = string.Format(
				"Device: {0} Width: {1} Height: {2} Image Width: {3} Image Height: {4} Viewport: {5}", 
				device != null ? device.NormalizedUserAgent : string.Empty,
				resolutionWidth,
				resolutionHeight,
				imageWidth,
				imageHeight,
				viewportWidth);

			Logger.Log(details);
			return imageWidth;
		}
	}
}
