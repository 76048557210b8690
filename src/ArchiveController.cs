using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Controllers.Helpers;
using LiteBlog.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WURFL;

namespace LiteBlog.Controllers {
    /// <summary>
    /// Represents the ArchiveController type.
    /// </summary>
    public class ArchiveController : BaseController, IArchiveController {
        /// <summary>
        /// Defines the _archiveComponent
        /// </summary>
        public IArchiveComp _archiveComponent;

        #region Properties



        /// <summary>
        /// Gets or sets the BlogComponent
        /// </summary>
        public IBlogComp BlogComponent { get; set; }

        /// <summary>
        /// Gets or sets the PostComponent
        /// </summary>
        public IPostComp PostComponent { get; set; }



        /// <summary>
        /// Gets or sets the AuthorComponent
        /// </summary>
        public IAuthorComp AuthorComponent { get; set; }
        #endregion

        public ArchiveController(IArchiveComp archiveComponent) {
            this._archiveComponent = archiveComponent;
        }

        public IArchiveComp ArchiveComponent { get { return _archiveComponent; } set { _archiveComponent = value; } }

        [Resolve("BlogComponent")]
        public ActionResult Archive() {
            //Get the posts published ordered by date desc
            var posts = BlogComponent.GetPublished();
            // When GetPublished returns null, the view receives a null model rather than an empty
            // grouping.
            IEnumerable<IGrouping<int, IGrouping<ArchiveMonth, PostInfo>>> groupYearMonth = null;
            if (posts != null) {
                // Posts are grouped into months by ArchiveMonth.Comparer, then those month groups
                // are grouped by year. For example, posts from March and May 2020 give one 2020
                // group holding two month groups.
                groupYearMonth = posts
                    .GroupBy(p => new ArchiveMonth(p.Month, p.Year), ArchiveMonth.Comparer)
                    .GroupBy(group => group.Key.Year);
            }
            
            return View("Archive", GetSiteLayout(), groupYearMonth);
        }

		#region ActionResult Index
				
		/// <summary>
		/// Shows posts for a specific post category
		/// </summary>
		/// <param name="year">Post archive year</param>
		/// <param name="month">Post archive month</param>
        /// <param name="page">Pagination parameter</param>
		/// <returns></returns>
        [ArchiveNotFoundFilter(Order = 1), CrawlerFilterForPosts(Order = 2), Resolve("PostComponent"), Resolve("AuthorComponent"), Resolve("BlogComponent")]
		public ActionResult Index(int year, int month, int? page) {
            ViewBag.Year = year;
            ViewBag.Month = month;

			//Get infos from the repository
            var postInfos = this.BlogComponent.GetPostsByMonth(year, month);

            var posts = new PostCollectionModel();

            //Get blog settings
            var settings = GetSettings();
            var postCount = settings.PostCount;
            
            posts.PageCount = 1;
            page = page ?? 1;
            if (postInfos != null && postInfos.Count > 0) {            
                // This is ceiling division. For example, 23 posts with PostCount 10 give 2 + 1 = 3
                // pages, and 20 posts give exactly 2. PostCount must be non-zero, or this throws
                // DivideByZeroException.
                posts.PageCount = postInfos.Count / postCount + (postInfos.Count % postCount == 0 ? 0 : 1);
                
            }
            // A page beyond the last is shown as the last page. A month with no posts keeps
            // PageCount 1, so it renders page 1 with no posts.
            page = Math.Min(page.Value, posts.PageCount);
            // This is the number of posts to skip. For example, page 3 with PostCount 10 skips 20
            // and shows posts 21 to 30.
            var currentPosts = ((page.Value - 1) * postCount);
            var filteredPosts = new List<Post>();
            
            //Gets the published posts from the repository according the post info id
			if (postInfos != null && postInfos.Count > 0) {
                foreach (var postInfo in postInfos.Skip(currentPosts).Take(postCount)) {
                    var post = this.PostComponent.Load(postInfo.FileID);
                    DisplayHelper.SetDisplayTime(post);
                    filteredPosts.Add(post);
                }
			}
            posts.UrlType = LiteBlog.Common.Components.UrlType.Archive;
            posts.FilterId = string.Format("{0}/{1}", year, month);
            posts.PostCollection = filteredPosts;
            if (RouteData != null) {
                posts.FilterName = (string)RouteData.Values["monthName"];
            }
            posts.Page = page.Value;
            if (RouteData != null) {
                // The model is also placed in route values under "posts", so anything reading
                // route data later in the request sees the same page.
                RouteData.Values["posts"] = posts;
            }
            
            
            // Author details are loaded only for an authenticated user.
            if (UserModel != null && UserModel.Authenticated == true)
                posts.Author = this.AuthorComponent.Get(UserModel.Name);
            return View("Index", GetSiteLayout(), posts);
		}

		#endregion

		#region GetMore
		/// <summary>
		/// Gets the next page of result for the current category
		/// </summary>
		/// <param name="year">Post archive year</param>
		/// <param name="month">Post archive month</param>
		/// <param name="page">Page to get results from</param>
		/// <returns></returns>
        [Resolve("BlogComponent"), HttpGet, Resolve("PostComponent")]
		public ActionResult GetMore(int year, int month, int page) {
			//Get infos from the repository
            var postInfos = this.BlogComponent.GetPostsByMonth(year, month);

			//Get blog settings
            var settings = GetSettings();
            var postCount = settings.PostCount;
            // Unlike Index, the page is not reduced by one. The argument counts pages already
            // shown, so page 1 with PostCount 10 returns posts 11 to 20. There is no clamping; a
            // page past the end yields an empty list.
            var currentPosts = page * postCount;
            var filteredPosts = new List<Post>();
            //Gets the published posts from the repository according the post info id
			if (postInfos != null && postInfos.Count > 0) {
                foreach (var postInfo in postInfos.Skip(currentPosts).Take(postCount)) {
                    var post = this.PostComponent.Load(postInfo.FileID);
                    DisplayHelper.SetDisplayTime(post);
                    filteredPosts.Add(post);
                }
			}

			// Result is true only when at least one post came back, which tells the caller whether
			// more exist.
			var moreResult = new ResultModelWithData<List<Post>>(
				new ResultModel { Result = filteredPosts.Count > 0 },
				filteredPosts);
			//Return result model as a JSON object
			return Json(moreResult, JsonRequestBehavior.AllowGet);
		}

		#endregion

		#region ActionResult Widget

		/// <summary>
		/// Shows the archive control.
		/// </summary>
		/// <returns></returns>
		public ActionResult Widget()
		{
            // This component comes from the constructor, not from a Resolve attribute.
            var archiveMonths = _archiveComponent.Get();
            IEnumerable<IGrouping<int, ArchiveMonth>> widget = null;
            if (archiveMonths != null) {
                widget = archiveMonths.GroupBy(m => m.Year);
            }
            return PartialView(widget);
		}

		#endregion

		#region ResolveComponent
        /// <summary>
        /// Resolves components
        /// </summary>
		[Resolve("BlogComponent")]
		[Resolve("PostComponent")]
        [Resolve("AuthorComponent")]
		public void ResolveComponents() { }

		#endregion

	}
}
