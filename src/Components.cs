/*
 * Holds the author administration controller, the tag controller and two helpers. AuthorController
 * passes CRUD to the base class and adds Unlock, MakePrimary and Disable, which send an author id
 * to IAuthorComp and return the outcome as a JSON result model. TagController mirrors the category
 * controller: TagNotFoundFilter rejects unknown tag ids and stores the tag name in route data,
 * Index and GetMore page the tag's posts by the PostCount setting, and Widget builds a weighted
 * tag cloud. AuthenticationHelper wraps forms authentication, and TagMessages reads tag message
 * strings from the assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers.Contracts;
namespace LiteBlog.Controllers {
    public class AuthorController : CompController<Author, string>, IAuthorController {
        #region Fields
        /// <summary>
        /// The field is typed as IAuthorComp so Unlock, MakePrimary and Disable can be called; the
        /// base class holds the same instance.
        /// </summary>
        private IAuthorComp _authorComponent;
        #endregion
        #region Constructor
        public AuthorController(IAuthorComp authorComponent)
            : base(authorComponent) {
            _authorComponent = authorComponent;
        }
        #endregion
        #region CRUD methods
        public override System.Web.Mvc.ActionResult Manage() {
            return base.Manage();
        }

        public override System.Web.Mvc.ActionResult Create(Author model) {
            return base.Create(model);
        }

        public override System.Web.Mvc.ActionResult Update(string olid, Author model) {
            return base.Update(olid, model);
        }

        public override System.Web.Mvc.ActionResult Delete(string id) {
            return base.Delete(id);
        }
        #endregion
        #region Author methods
        [System.Web.Mvc.AuthorizeAttribute]
        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.HttpPostAttribute]
        [System.Web.Mvc.ValidateAntiForgeryTokenAttribute]
        public System.Web.Mvc.ActionResult Unlock(string id) {
            // The author id is the only message parameter passed for whichever text the result
            // selects; MakePrimary and Disable do the same.
            var result = _authorComponent.Unlock(id);
            Models.ResultModel resultModel = this.GetResultModel(result, new string[] { id });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.AuthorizeAttribute]
        [System.Web.Mvc.HttpPostAttribute]
        [System.Web.Mvc.ValidateAntiForgeryTokenAttribute]
        public System.Web.Mvc.ActionResult MakePrimary(string id) {
            var result = _authorComponent.MakePrimary(id);
            Models.ResultModel resultModel = this.GetResultModel(result, new string[] { id });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        [System.Web.Mvc.AuthorizeAttribute]
        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.HttpPostAttribute]
        [System.Web.Mvc.ValidateAntiForgeryTokenAttribute]
        public System.Web.Mvc.ActionResult Disable(string id, bool enable = false) {
            var result = _authorComponent.Disable(id, enable);
            Models.ResultModel resultModel = this.GetResultModel(result, new string[] { id });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }
        #endregion
        protected override string[] GetMessageParams(Author model) {
            // Author ID comes first, then Email, as the message parameters.
            return new string[] { model.ID, model.Email };
        }

        public override void ResolveComponents() {
        }
    }
}
namespace LiteBlog.Controllers.Filters {
    public class TagNotFoundFilter : System.Web.Mvc.ActionFilterAttribute {
        public override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext) {
        // This follows CategoryNotFoundFilter: it looks up the id argument through
        // TagController.TagComponent and, for an unknown tag, stops the action with the
        // PageNotFound view. Otherwise it stores the tag's name as tagName for Index to read.
        string id = (string)filterContext.ActionParameters["id"];
        TagController tagController = filterContext.Controller as TagController;
        Tag tag = tagController.TagComponent.Get(id);
        if (tag == null) {
            filterContext.Result = tagController.GetViewResult("PageNotFound", null);
            return;
        }
            filterContext.RouteData.Values["tagName"] = tag.Name;
        }
    }
}
namespace LiteBlog.Controllers.Helpers {
    public class AuthenticationHelper : Contracts.IAuthenticationHelper {
        #region Properties
        /// <summary>
        /// Reading DefaultUrl returns the configured forms-authentication default URL; the setter
        /// accepts a value and discards it.
        /// </summary>
        public string DefaultUrl { get { return System.Web.Security.FormsAuthentication.DefaultUrl; } set { } }
        #endregion
        public void SignIn(string name) {
            // Passing false makes the authentication cookie non-persistent, so it lasts only for
            // the browser session.
            System.Web.Security.FormsAuthentication.SetAuthCookie(name, false);
        }

        public void SignOut() {
            System.Web.Security.FormsAuthentication.SignOut();
        }
    }
}
namespace LiteBlog.Controllers.Resources {
    /// <summary>
    /// A generated, strongly typed accessor for the TagMessages resource, where each property looks
    /// up one string by its key.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class TagMessages {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TagMessages() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first access and cached in the static field for every
                // later lookup.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LiteBlog.Controllers.Resources.TagMessages", typeof(TagMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string CreateSuccess {
            get {
                // ResourceManager.GetString returns null when the key is absent from the resource,
                // and this holds for every property below.
                return ResourceManager.GetString("CreateSuccess", resourceCulture);
            }
        }
        internal static string DeleteSuccess {
            get {
                return ResourceManager.GetString("DeleteSuccess", resourceCulture);
            }
        }
        internal static string DuplicateId {
            get {
                return ResourceManager.GetString("DuplicateId", resourceCulture);
            }
        }
        internal static string DuplicateName {
            get {
                return ResourceManager.GetString("DuplicateName", resourceCulture);
            }
        }
        internal static string Failure {
            get {
                return ResourceManager.GetString("Failure", resourceCulture);
            }
        }
        internal static string UpdateSuccess {
            get {
                return ResourceManager.GetString("UpdateSuccess", resourceCulture);
            }
        }
    }
}
namespace LiteBlog.Controllers {
    public class TagController : CompController<Tag, string>, ITagController {
        #region Fields
        /// <summary>
        /// The base class gets the same instance; it is kept here typed as ITagComp so
        /// TagNotFoundFilter can reach it through TagComponent.
        /// </summary>
        private ITagComp _tagComp;
        #endregion
        #region Properties
        public Components.Contracts.IBlogComp BlogComponent { get; set; }
        public Components.Contracts.IPostComp PostComponent { get; set; }
        public Components.Contracts.IAuthorComp AuthorComponent { get; set; }
        public ITagComp TagComponent {
            get {
                return _tagComp;
            }
        }
        #endregion
        #region Constructor
        public TagController(ITagComp tagComp)
            : base(tagComp) {
            _tagComp = tagComp;
        }
        #endregion
        #region CRUD methods
        public override System.Web.Mvc.ActionResult Create(Tag model) {
            return base.Create(model);
        }

        public override System.Web.Mvc.ActionResult Update(string olid, Tag model) {
            return base.Update(olid, model);
        }

        public override System.Web.Mvc.ActionResult Delete(string id) {
            return base.Delete(id);
        }

        public override System.Web.Mvc.ActionResult Manage() {
            return base.Manage();
        }
        #endregion
        [Common.Components.ResolveAttribute("BlogComponent")]
        [Filters.CrawlerFilterForPosts(Order = 2)]
        [Common.Components.ResolveAttribute("PostComponent")]
        [Filters.PageExceptionFilter]
        [Filters.TagNotFoundFilter(Order = 1)]
        [Common.Components.ResolveAttribute("AuthorComponent")]
        public System.Web.Mvc.ActionResult Index(string id, int? page)  {
        // Paging works as in CategoryController.Index: with PostCount 10 and 23 tagged posts there
        // are 3 pages, a higher page shows as page 3, and page 0 or below shows the first page.
        List<Common.Entities.PostInfo> posts = this.BlogComponent.GetPostsByTag(id);
        Models.PostCollectionModel postCollectionModel = new Models.PostCollectionModel();
        Common.Entities.Settings settings = base.GetSettings();
        int postCount = settings.PostCount;
        postCollectionModel.PageCount = posts.Count / postCount + ((posts.Count % postCount != 0) ? 1 : 0);
        page = Math.Min(page ?? 1, postCollectionModel.PageCount);
        int skipCount = (page.Value - 1) * postCount;
        List<Common.Entities.Post> list = new List<Common.Entities.Post>();
        foreach (Common.Entities.PostInfo postInfo in posts.Skip(skipCount).Take(postCount)) {
            Common.Entities.Post post = this.PostComponent.Load(postInfo.FileID);
            Helpers.DisplayHelper.SetDisplayTime(post);
            list.Add(post);
        }
        postCollectionModel.PostCollection = list;
        postCollectionModel.Page = page.Value;
        postCollectionModel.FilterId = id;
        // TagNotFoundFilter supplies this value; it has Order 1 and runs before the action.
        postCollectionModel.FilterName = base.RouteData.Values["tagName"].ToString();
        postCollectionModel.UrlType = Common.Components.UrlType.Tag;
        base.RouteData.Values["posts"] = postCollectionModel;
        if (base.User.Identity.IsAuthenticated) {
            postCollectionModel.Author = this.AuthorComponent.Get(base.User.Identity.Name);
        }
        return View("Index", GetSiteLayout(), postCollectionModel);
    }

        [System.Web.Mvc.HttpGetAttribute]
        [Common.Components.ResolveAttribute("BlogComponent")]
        [Common.Components.ResolveAttribute("PostComponent")]
        [Filters.AjaxExceptionFilter]
        public System.Web.Mvc.ActionResult GetMore(string id, int page) {
            List<Common.Entities.PostInfo> posts = this.BlogComponent.GetPostsByTag(id);
            Common.Entities.Settings settings = base.GetSettings();
            int postCount = settings.PostCount;
            // page counts the pages already shown, so page 1 with PostCount 10 returns posts 11 to
            // 20. An empty slice gives Result false.
            int skipCount = page * postCount;
            List<Common.Entities.Post> list = new List<Common.Entities.Post>();
            foreach (Common.Entities.PostInfo postInfo in posts.Skip(skipCount).Take(postCount)) {
                Common.Entities.Post post = this.PostComponent.Load(postInfo.FileID);
                Helpers.DisplayHelper.SetDisplayTime(post);
                list.Add(post);
            }
            return this.Json(new Models.ResultModelWithData<List<Common.Entities.Post>>(new Models.ResultModel {
                Result = (list.Count > 0)
            }, list), System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        public System.Web.Mvc.ActionResult Widget() {
            List<Tag> tags = this.TagComponent.Get();
            // min is the count a tag must exceed to appear in the cloud, and intervalCount caps
            // how many tags appear.
            int min = 0;
            int intervalCount = 30;
            if (tags.Any()) {
                // min rises until no more than 30 tags have a count above it. Since min starts at
                // 0, tags with no posts never appear. The loop ends because once min reaches the
                // largest count, no tag is above it.
                while (tags.Count((Tag t) => t.Count > min) > intervalCount) {
                    min++;
                }
                // The bands are cut from the span between min and max with integer division, at
                // 1/5, 3/5 and 9/10 of the span. With min 0 and max 20 the cuts are 4, 12 and 18,
                // so counts 3, 10, 15 and 19 get small, medium, large and larger.
                int max = tags.Max((Tag t) => t.Count);
                int interval1 = (max - min) / 5;
                int interval2 = (max - min) * 3 / 5;
                int interval3 = (max - min) * 9 / 10;
                // Each tag above min falls into exactly one band whose lower end is excluded and
                // upper end included. With a span of 4 the cuts are 0, 2 and 3, so no tag is
                // small. Tags at or below min keep whatever Class they already had.
                foreach (Tag tag in tags) {
                    if (tag.Count > min && tag.Count <= min + interval1) {
                        tag.Class = "small";
                    }
                    if (tag.Count > min + interval1 && tag.Count <= min + interval2) {
                        tag.Class = "medium";
                    }
                    if (tag.Count > min + interval2 && tag.Count <= min + interval3) {
                        tag.Class = "large";
                    }
                    if (tag.Count > min + interval3 && tag.Count <= max) {
                        tag.Class = "larger";
                    }
                }
            }
            // The filtered sequence is a deferred query, evaluated when the view enumerates it,
            // and it uses the final min.
            return base.PartialView(from t in tags
                                    where t.Count > min
                                    select t);
        }

        protected override string[] GetMessageParams(Tag model) {
            // TagId comes first, then Name, as the message parameters for tag results.
            return new string[] { model.TagId, model.Name };
        }
        /// <summary>
        /// The body is empty; these Resolve attributes name the same three component properties as
        /// those on Index and GetMore.
        /// </summary>
        [Common.Components.ResolveAttribute("AuthorComponent")]
        [Common.Components.ResolveAttribute("BlogComponent")]
        [Common.Components.ResolveAttribute("PostComponent")]
        public override void ResolveComponents() {
        }
    }
}
