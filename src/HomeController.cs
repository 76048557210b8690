/*
 * Serves the blog's public pages: the paged post list, the Atom and RSS feeds, statistics, the
 * header partial and the error page. The components are public settable properties, and each
 * action lists the ones it uses in Resolve attributes. Index stores its model in route data under
 * "posts" so that CrawlerFilterForPosts can render a crawler view after the action.
 */
namespace LiteBlog.Controllers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ServiceModel.Syndication;
	using System.Web.Mvc;
	using Common.Components;
	using Common.Entities;
	using Common.Enums;
	using Components.Contracts;
	using Contracts;
	using Filters;
	using Helpers;
	using Models;
	using DrawColor = System.Drawing.Color;

	public class HomeController : BaseController, IHomeController
	{
		public IPageComp PageComponent
		{
			get;
			set;
		}

		public IBlogComp BlogComponent
		{
			get;
			set;
		}

		public IPostComp PostComponent
		{
			get;
			set;
		}

		public IStatComp StatComponent
		{
			get;
			set;
		}

		public IFeedComp FeedComponent
		{
			get;
			set;
		}

		public IAuthorComp AuthorComponent
		{
			get;
			set;
		}

		[Resolve("StatComponent")]
		[Resolve("FeedComponent")]
		public ActionResult Atom()
		{
			// Each feed request is counted in the statistics before the feed is built, in both
			// Atom and Rss.
			StatComponent.IncrementFeeds();
			var feed = FeedComponent.GetFeed();
			return new FeedActionResult(feed, FeedType.Atom);
		}

		[Resolve("StatComponent")]
		[Resolve("FeedComponent")]
		public ActionResult Rss()
		{
			StatComponent.IncrementFeeds();
			var feed = FeedComponent.GetFeed();
			return new FeedActionResult(feed, FeedType.RSS);
		}

		public ActionResult Error()
		{
			return View("Error", GetSiteLayout());
		}

		[CrawlerFilterForPosts]
		[Resolve("BlogComponent")]
		[Resolve("PostComponent")]
		[Resolve("AuthorComponent")]
		[HttpGet]
		public ActionResult Index(int? page)
		{
			var postInfos = BlogComponent.GetPublished();

			var model = new PostCollectionModel();
			var count = 0;

			if (postInfos != null)
			{
				count = postInfos.Count;
			}
			
			var settings = GetSettings();
			var countPerPage = settings.PostCount;
			page = page ?? 1;
			// This is ceiling division: 11 posts at 5 per page gives 2 + 1 = 3 pages. Zero posts
			// gives 0, which is raised to 1 so an empty blog still renders page 1.
			model.PageCount = ((count / countPerPage) + ((count % countPerPage) == 0 ? 0 : 1));
			if (model.PageCount == 0)
			{
				model.PageCount = 1;
			}

			// A page past the end is clamped, so page 7 with 3 pages shows page 3.
			page = Math.Min(page.Value, model.PageCount);
			model.Page = page.Value;
			var posts = new List<Post>();
			if (postInfos != null && count > 0)
			{
				// For example page 3 at 5 per page skips 10 posts and loads the next 5.
				var skip = (page.Value - 1) * countPerPage;
				foreach (var postInfo in postInfos.Skip(skip).Take(countPerPage))
				{
					// Each post on the page is loaded in full by its FileID and then given its
					// display strings.
					var post = PostComponent.Load(postInfo.FileID);
					DisplayHelper.SetDisplayTime(post);
					posts.Add(post);
				}
			}

			model.PostCollection = posts;
			model.UrlType = UrlType.Blog;

			if (this.RouteData != null)
			{
				// CrawlerFilterForPosts reads this key after the action to build the crawler view.
				RouteData.Values["posts"] = model;
			}
			
			if (this.UserModel != null && this.UserModel.Authenticated)
			{
				// The author details are set only for an authenticated user and are looked up by
				// that user's name.
				model.Author = AuthorComponent.Get(this.UserModel.Name);
			}

			return View("Index", GetSiteLayout(), model);
		}

		[Resolve("StatComponent")]
		public ActionResult Widget()
		{
			// The hit is counted before the stats are loaded for the widget.
			StatComponent.IncrementHits();
			var stat = StatComponent.Load();
			return PartialView(stat);
		}

		[Resolve("StatComponent")]
		public ActionResult Statistics()
		{
			var stat = StatComponent.Load();
			return View("Statistics", GetSiteLayout(), stat);
		}

		[Resolve("PageComponent")]
		public ActionResult Title()
		{
			var model = new TitleModel();
			var settings = GetSettings();

			// Title, image URL and UseImage go to both the model and ViewBag, so the layout can
			// read them too.
			ViewBag.Title = model.Title = settings.Name;
			model.Tagline = settings.Tagline;
			ViewBag.ImageUrl = model.ImageUrl = settings.ImageUrl;
			ViewBag.UseImage = model.UseImage = settings.UseImage;
			var pages = PageComponent.GetPagesInHeaderMenu();
			model.Pages = pages;

			if (HttpContext != null)
			{
				// The unboxing cast throws if the application has no "IsSite" value.
				model.IsSite = (bool)HttpContext.Application["IsSite"];
				model.Site = (string)HttpContext.Application["Site"];
			}

			model.Skins = new Dictionary<string, DrawColor>();
			var skins = Enum.GetNames(typeof(Skin));
			foreach (var skin in skins)
			{
				// Every Skin name gets its swatch color for the skin picker.
				model.Skins[skin] = SkinHelper.GetSkinColor(skin);
			}

			var skinVariable = SkinHelper.GetSkin();
			model.Skin = SkinHelper.GetSkinColor(skinVariable);			

			// The active skin comes from the cookie, then application state, then Green, and is
			// shown by its swatch color.
			return PartialView("TitleControl", model);
		}

		[Resolve("PageComponent")]
		[Resolve("PostComponent")]
		[Resolve("AuthorComponent")]
		[Resolve("BlogComponent")]
		[Resolve("AuthorComponent")]
		public void ResolveComponents()
		{
		}
	}
}
