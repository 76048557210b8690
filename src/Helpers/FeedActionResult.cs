/*
 * Writes a syndication feed straight into the response as Atom 1.0 or RSS 2.0 XML and sets the
 * matching content type.
 */
using System.ServiceModel.Syndication;
using System.Web.Mvc;
using System.Xml;
using LiteBlog.Common.Enums;

namespace LiteBlog.Controllers.Helpers
{	
	public class FeedActionResult : ActionResult
	{
		internal SyndicationFeed Feed
		{
			get;
			set;
		}

		public FeedType FeedType
		{
			get;
			set;
		}

		/// <summary>
		/// The parameterless constructor leaves Feed null, so Feed must be assigned before
		/// ExecuteResult runs.
		/// </summary>
		public FeedActionResult()
		{
		}

		internal FeedActionResult(SyndicationFeed feed, FeedType feedType)
		{
			Feed = feed;
			FeedType = feedType;
		}

		public override void ExecuteResult(ControllerContext context)
		{
			using (var writer = XmlWriter.Create(context.HttpContext.Response.Output))
			{
				// For any FeedType other than Atom or RSS, nothing is written and the content type
				// is left as it was.
				switch (FeedType)
				{
					case FeedType.Atom:
						Feed.SaveAsAtom10(writer);
						context.HttpContext.Response.ContentType = "application/atom+xml";
						break;

					case FeedType.RSS:
						Feed.SaveAsRss20(writer);
						context.HttpContext.Response.ContentType = "application/rss+xml";
						break;
				}
			}
		}
	}
}
