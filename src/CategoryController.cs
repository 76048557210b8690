/*
 * Serves the category pages of the blog and the admin actions on categories, handing storage to an
 * injected ICategoryComp that both the base CompController and its own field hold. For visitors,
 * CategoryNotFoundFilter runs first, rejects unknown ids and puts the category name into route
 * data. Index then pages the category's posts using the PostCount setting and loads each post
 * through PostComponent. GetMore returns a later slice of the same list as JSON, while Reorder,
 * Get and the inherited CRUD actions serve authorized management. BlogComponent, PostComponent and
 * AuthorComponent are settable properties named in Resolve attributes rather than constructor
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers.Contracts;
namespace LiteBlog.Controllers {
    public class CategoryController : CompController<Category, string>, ICategoryController {
        #region Fields
        /// <summary>
        /// The base class gets the same instance; it is kept here typed as ICategoryComp so
        /// CategoryNotFoundFilter can reach it through CategoryComponent.
        /// </summary>
        private ICategoryComp _categoryComp;
        #endregion
        #region Properties
        public Components.Contracts.IBlogComp BlogComponent { get; set; }
        public Components.Contracts.IPostComp PostComponent { get; set; }
        public Components.Contracts.IAuthorComp AuthorComponent { get; set; }
        public ICategoryComp CategoryComponent {
            get {
                return _categoryComp;
            }
        }
        #endregion
        #region Constructor
        public CategoryController(ICategoryComp categoryComp)
            : base(categoryComp) {
            _categoryComp = categoryComp;
        }
        #endregion
        #region CRUD methods
        public override System.Web.Mvc.ActionResult Create(Category model) {
            return base.Create(model);
        }

        public override System.Web.Mvc.ActionResult Update(string olid, Category model) {
            return base.Update(olid, model);
        }

        public override System.Web.Mvc.ActionResult Delete(string id) {
            return base.Delete(id);
        }
        public override System.Web.Mvc.ActionResult Manage() {
            return base.Manage();
        }
        #endregion
        #region Category methods
        [System.Web.Mvc.HttpPostAttribute]
        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.AuthorizeAttribute]
        public System.Web.Mvc.ActionResult Reorder(string order) {
            // order lists category ids in their new display order, and empty entries are dropped,
            // so "b,,a" gives b order 1 and a order 2.
            var ids = order.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; i++) {
                var id = ids[i];
                // Each category is fetched, given its 1-based position and written back one at a
                // time. An id that Get does not find leaves category null, and the exception that
                // follows becomes a JSON failure through AjaxExceptionFilter. Categories updated
                // before that point keep their new order.
                var category = _component.Get(id);
                category.Order = i + 1;
                _component.Update(id, category);
            }

            return this.Json(new Models.ResultModel {
                Result = true
            });
        }

        /// <summary>
        /// CategoryNotFoundFilter has Order 1, so it runs before the crawler filter. For a missing
        /// category it returns the not-found page before Index runs, and Index relies on it for the
        /// categoryName route value.
        /// </summary>
        [Filters.CategoryNotFoundFilter(Order = 1)]
        [Common.Components.ResolveAttribute("BlogComponent")]
        [Common.Components.ResolveAttribute("PostComponent")]
        [Common.Components.ResolveAttribute("AuthorComponent")]
        [Filters.PageExceptionFilter]
        [Filters.CrawlerFilterForPosts(Order = 2)]
        public System.Web.Mvc.ActionResult Index(string id, int? page) {
            List<PostInfo> posts = this.BlogComponent.GetPostsByCategory(id);
            Models.PostCollectionModel postCollectionModel = new Models.PostCollectionModel();
            Common.Entities.Settings settings = base.GetSettings();
            int postCount = settings.PostCount;
            // Page count is a ceiling division: 23 posts with PostCount 10 gives 2 + 1 = 3 pages.
            // A PostCount of zero throws here.
            postCollectionModel.PageCount = posts.Count / postCount + ((posts.Count % postCount != 0) ? 1 : 0);
            // A missing page means page 1, and a page past the end is clamped to the last, so page
            // 7 of 3 shows page 3. Nothing clamps the low end: page 0 or below, or PageCount 0
            // when there are no posts, makes skipCount zero or negative, which Skip treats as
            // zero.
            page = Math.Min(page ?? 1, postCollectionModel.PageCount);
            int skipCount = (page.Value - 1) * postCount;
            List<Common.Entities.Post> list = new List<Common.Entities.Post>();
            // Only the posts on the requested page are loaded in full by file id, each with its
            // display time set before it goes to the view.
            foreach (Common.Entities.PostInfo postInfo in posts.Skip(skipCount).Take(postCount)) {
                Common.Entities.Post post = this.PostComponent.Load(postInfo.FileID);
                Helpers.DisplayHelper.SetDisplayTime(post);
                list.Add(post);
            }
            postCollectionModel.PostCollection = list;
            postCollectionModel.Page = page.Value;
            postCollectionModel.FilterId = id;
            // This value comes from CategoryNotFoundFilter; without that filter the lookup here
            // fails.
            postCollectionModel.FilterName = base.RouteData.Values["categoryName"].ToString();
            postCollectionModel.UrlType = Common.Components.UrlType.Category;
            // The model is also placed in route data under "posts" for other code handling the
            // same request.
            base.RouteData.Values["posts"] = postCollectionModel;
            // Author stays unset for anonymous visitors; signed-in users get the author record
            // matching their identity name.
            if (base.User.Identity.IsAuthenticated) {
                postCollectionModel.Author = this.AuthorComponent.Get(base.User.Identity.Name);
            }
            return View("Index", GetSiteLayout(), postCollectionModel);
        }

        [Common.Components.ResolveAttribute("PostComponent")]
        [System.Web.Mvc.HttpGetAttribute]
        [Filters.AjaxExceptionFilter]
        [Common.Components.ResolveAttribute("BlogComponent")]
        public System.Web.Mvc.ActionResult GetMore(string id, int page) {
            List<PostInfo> posts = this.BlogComponent.GetPostsByCategory(id);
            Common.Entities.Settings settings = base.GetSettings();
            int postCount = settings.PostCount;
            // Unlike Index, page here counts the pages already shown rather than being a 1-based
            // page number. With PostCount 10, page 2 skips 20 posts and returns posts 21 to 30.
            // There is no category check or clamping, and past the end the list is empty.
            int skipCount = page * postCount;
            List<Common.Entities.Post> list = new List<Common.Entities.Post>();
            foreach (Common.Entities.PostInfo postInfo in posts.Skip(skipCount).Take(postCount)) {
                Common.Entities.Post post = this.PostComponent.Load(postInfo.FileID);
                Helpers.DisplayHelper.SetDisplayTime(post);
                list.Add(post);
            }
            // Result is true only when at least one post came back. AllowGet lets MVC send JSON in
            // answer to a GET request.
            return this.Json(new Models.ResultModelWithData<List<Common.Entities.Post>>(new Models.ResultModel {
                Result = (list.Count > 0)
            }, list), System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        [Filters.PageExceptionFilter]
        public System.Web.Mvc.ActionResult Widget() {
            // Every category the component returns goes unchanged to the partial view.
            List<Category> categories = this._component.Get();
            return base.PartialView(categories);
        }

        [System.Web.Mvc.HttpGetAttribute]
        [Filters.PageExceptionFilter]
        [System.Web.Mvc.AuthorizeAttribute]
        public System.Web.Mvc.ActionResult Get() {
            return this.Json(this._component.Get(), System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        protected override string[] GetMessageParams(Category model) {
            // CatID comes first, then Name, as the message parameters for category results.
            return new string[] { model.CatID, model.Name };
        }
        #endregion
        /// <summary>
        /// The body is empty; the Resolve attributes on it name the same three component properties
        /// as those on Index and GetMore.
        /// </summary>
        [Common.Components.ResolveAttribute("PostComponent")]
        [Common.Components.ResolveAttribute("AuthorComponent")]
        [Common.Components.ResolveAttribute("BlogComponent")]
        public override void ResolveComponents() {
        }
    }
}
namespace LiteBlog.Controllers.Filters {
    public class CategoryNotFoundFilter : System.Web.Mvc.ActionFilterAttribute {
        public override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext) {
            // The filter reads the action argument named id, so it only fits actions with a string
            // parameter of that name. The as cast yields null on any controller other than
            // CategoryController.
            string id = (string)filterContext.ActionParameters["id"];
            CategoryController categoryController = filterContext.Controller as CategoryController;
            Category category = categoryController.CategoryComponent.Get(id);
            // An unknown category sets Result, which stops the action from running and renders
            // PageNotFound instead.
            if (category == null) {
                filterContext.Result = categoryController.GetViewResult("PageNotFound", null);
                return;
            }
            // This passes the category's display name to Index through route data.
            filterContext.RouteData.Values["categoryName"] = category.Name;
        }
    }
}
