/*
 * Fills a post's display strings from its DateTime values. It uses fixed formats with the
 * invariant culture, so month names and AM/PM don't depend on the server's culture.
 */
using System.Globalization;
using LiteBlog.Common.Entities;

namespace LiteBlog.Controllers.Helpers
{	
	internal class DisplayHelper
	{
		internal static readonly string ShortDateFormat = "dd-MMM-yyyy";
		internal static readonly string CalendarDateFormat = "MM/dd/yyyy";
		internal static readonly string LongDateFormat = "dd-MMM-yyyy hh:mm tt";

		internal static void SetDisplayTime(Post post)
		{
			post.FormattedTime = post.Time.ToString(ShortDateFormat, CultureInfo.InvariantCulture);

			// An update time earlier than the post time isn't shown. The update field repeats the
			// short post date instead.
			if (post.UpdatedTime >= post.Time)
			{
				post.FormattedUpdatedTime = post.UpdatedTime.ToString(LongDateFormat, CultureInfo.InvariantCulture);
			}
			else
			{
				post.FormattedUpdatedTime = post.FormattedTime;
			}
	
			// Comments must not be null. Each comment gets the long format, which includes the
			// time of day.
			foreach (var comment in post.Comments)
			{
				comment.FormattedTime = comment.Time.ToString(LongDateFormat, CultureInfo.InvariantCulture);
			}
		}
	}
}
