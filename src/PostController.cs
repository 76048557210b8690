/*
 * Manages blog posts: admin actions compose, save and publish drafts, unpublish, delete posts and
 * handle uploaded attachments, while Index shows a post to visitors and counts the visit. The blog
 * component comes through the constructor and is also passed to the base class; the other
 * components are settable properties, and each action names the ones it uses in Resolve
 * attributes. Save and Publish both send the posted DraftPost through UpdatePost first, which
 * either creates a post record for a new draft and stores its FileID as DraftID, or copies the
 * comments from the stored draft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Controllers.Helpers;
using LiteBlog.Controllers.Resources;
using LiteBlog.Models;
namespace LiteBlog.Controllers
{
    public class PostController : CompController<PostInfo, string>, IPostController
    {
        
        /// <summary>
        /// The constructor argument, used for Create, Publish, Unpublish and DeleteAttachments.
        /// </summary>
        private IBlogComp _blogComp;

        /// <summary>
        /// These are set from outside rather than by the constructor; actions that use one list its
        /// property name in a Resolve attribute.
        /// </summary>
        public ICategoryComp CategoryComponent { get; set; }
        public IPostComp PostComponent { get; set; }
        public IStatComp StatComponent { get; set; }
        public IDocumentComp DocumentComponent { get; set; }
        public IAuthorComp AuthorComponent { get; set; }
        public ITagComp TagComponent { get; set; }

        public IBlogComp BlogComponent
        {
            get
            {
                return _blogComp;
            }
        }
        public PostController(IBlogComp blogComp):base(blogComp)
        {
            _blogComp = blogComp;
        }

        /// <summary>
        /// Each post's Time is formatted with the short date format for the list; a null or empty
        /// list is passed through.
        /// </summary>
        public override ActionResult Manage()
        {
            var posts = _component.Get();

            if (posts != null && posts.Count > 0)
            {
                foreach (var post in posts)
                {
                    post.FormattedTime = post.Time.ToString(DisplayHelper.ShortDateFormat);
                }
            }
            return View("Manage", GetAdminLayout(), posts);
        }

        /// <summary>
        /// The post's attachments are deleted through the blog component before the generic base
        /// delete runs.
        /// </summary>
        public override ActionResult Delete(string id)
        {
            BlogComponent.DeleteAttachments(id);
            return base.Delete(id);
        }

        [HttpGet]
        [Resolve("CategoryComponent")]
        [Resolve("TagComponent")]
        [Resolve("PostComponent")]
        [Authorize]
        public ActionResult Compose(string id)
        {
            DraftPost post = null;

            // Three cases: an empty id gives a new draft stamped with the current time and type
            // New; an id that IsDraft accepts is loaded and cast to DraftPost, which throws if
            // Load returns another PostInfo type; any other id asks EditPublished for a draft of
            // the published post.
            if (string.IsNullOrEmpty(id))
            {
                post = new DraftPost();
                post.Time = LiteBlog.Common.Components.DateTimeHelper.Now;
                post.Type = DraftType.New;
            }
            else if (DraftPost.IsDraft(id))
            {
                post = (DraftPost)PostComponent.Load(id);
            }
            else
            {
                post = PostComponent.EditPublished(id);
            }

            post.FormattedTime = post.Time.ToString(DisplayHelper.CalendarDateFormat);
            // The author is always set to the signed-in user, whatever the stored value was.
            post.Author = this.User.Identity.Name;

            // Categories and tags are reduced to Id and Name pairs, and everything goes to the
            // editor as one JSON object with Post, Categories and Tags keys.
            var categories = CategoryComponent.Get().Select((c) => new { Id = c.CatID, Name = c.Name });
            var tags = TagComponent.Get().Select(t => new { Id = t.TagId, Name = t.Name });

            JavaScriptSerializer js = new JavaScriptSerializer();
            ViewBag.Json = js.Serialize(new { Post = post, Categories = categories, Tags = tags});

            return View("Compose", GetAdminLayout());
        }

        [AjaxExceptionFilter]
        [HttpPost]
        [Authorize]
        [Resolve("DocumentComponent")]
        public ActionResult Upload(string fileId)
        {
            List<string> paths = new List<string>();

            // Each non-empty file gets a new Document from its file name, is written to its
            // PhysicalPath, and its VirtualPath is returned. Zero-length files are skipped, so the
            // list may be shorter than the upload count, or empty.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    HttpPostedFileBase file = Request.Files[i];

                    if (file.ContentLength > 0)
                    {
                        Document document = DocumentComponent.GetNew(file.FileName);
                        file.SaveAs(document.PhysicalPath);

                        paths.Add(document.VirtualPath);
                    }
                }
            }

            return Json(paths);
        }

        [Resolve("PostComponent")]
        [Resolve("StatComponent")]
        [Resolve("AuthorComponent")]
        [PostNotFoundFilter(Order = 1)]
        [PageExceptionFilter]
        [CrawlerFilterForPost(Order = 2)]
        public ActionResult Index(string id)
        {
            string id2 = RouteData.Values["id2"].ToString();

            // When the route's id2 differs from id, the request is redirected to Index under id2,
            // so a post is served under one id; the redirect happens before any visit is counted.
            if (id != id2)
            {
                return RedirectToAction("Index", new { id = id2 });
            }

            PostModel model = new PostModel();

            var post = PostComponent.Load(id);

            ViewBag.Title = post.Title;
            DisplayHelper.SetDisplayTime(post);

            model.Post = post;

            // The author model is loaded only for signed-in users; anonymous visitors get a
            // PostModel with no Author.
            if (User.Identity.IsAuthenticated)
            {
                model.Author = AuthorComponent.Get(User.Identity.Name);
            }

            // The loaded post is also exposed through RouteData under the key post for the rest of
            // the request.
            RouteData.Values["post"] = post;

            StatComponent.IncrementPosts(id);

            return View("Index", GetSiteLayout(), model);
        }

        [Authorize]
        [HttpPost]
        [Resolve("PostComponent")]
        [ValidateInput(false)]
        [ValidateFilter]
        public ActionResult Publish(DraftPost post)
        {
            // Order matters: UpdatePost makes sure DraftID is set, creating a post record for a
            // new draft, then the draft is saved, then the blog component publishes it. Save's own
            // result is ignored and only Publish's result is reported.
            UpdatePost(post);

            PostComponent.Save(post);

            MethodResult result = _blogComp.Publish(post);
            
            var resultModel = GetResultModel(result, post.Title);
            ResultModelWithData<string> data = new ResultModelWithData<string>(resultModel, post.FileID);

            return Json(data);
        }

        [Authorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Unpublish(string id, string title)
        {
            string newId;
            // Unpublish hands back a new id through its out parameter, and that id is returned to
            // the client with the result.
            MethodResult result = _blogComp.Unpublish(id, out newId);
            var resultModel = GetResultModel(result, title);
            ResultModelWithData<string> data = new ResultModelWithData<string>(resultModel, newId);
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        [Resolve("PostComponent")]
        [AjaxExceptionFilter]
        [ValidateFilter]
        [ValidateInput(false)]
        [Authorize]
        [HttpPost]
        public ActionResult Save(DraftPost post)
        {
            UpdatePost(post);

            MethodResult result = PostComponent.Save(post);

            var resultModel = GetResultModel(result, LiteBlog.Common.Components.DateTimeHelper.Now.ToString("hh:mm:ss tt"));
            // The DraftID is returned only for a new draft, which is how the client learns the id
            // that UpdatePost assigned; edits get an empty string.
            ResultModelWithData<string> data = new ResultModelWithData<string>(resultModel, post.Type == DraftType.New ? post.DraftID : string.Empty);
            return Json(data);
        }

        [Resolve("PostComponent")]
        [Resolve("DocumentComponent")]
        [AjaxExceptionFilter]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize]
        public ActionResult DeleteAttachment(string id, string fileId)
        {
            // With no fileId the document is always removed; otherwise it is removed only when
            // PostComponent.DeleteAttachment returns true. Either way the response reports Result
            // = true.
            bool attachmentDeleted = true;
            if (!string.IsNullOrEmpty(fileId))
            {
                attachmentDeleted = PostComponent.DeleteAttachment(fileId, id);
            }

            if (attachmentDeleted)
            {
                DocumentComponent.Remove(id);
            }

            return Json(new ResultModel() { Result = true }, JsonRequestBehavior.AllowGet);
        }

        private void UpdatePost(DraftPost post)
        {
            // For a new draft, the post record is created from the draft's PostInfo form, and the
            // FileID read back after Create becomes the DraftID. For an edit, the comments of the
            // stored draft are copied onto the posted one, so the saved draft keeps them.
            if (string.IsNullOrEmpty(post.DraftID)) //New
            {
                var newPost = post.AsPostInfo();
                _blogComp.Create(newPost);

                post.DraftID = newPost.FileID;
            }
            else//Edit
            {
                var draft = PostComponent.Load(post.DraftID);
                post.Comments = draft.Comments.ToList();
            }

            // Author and UpdatedTime are always overwritten with the signed-in user and the
            // current time.
            post.Author = User.Identity.Name;
            post.UpdatedTime = LiteBlog.Common.Components.DateTimeHelper.Now;
        }

        public ActionResult Widget()
        {
            // Stat is read from application state; the first ten PageVisits in their stored order,
            // or fewer if there are fewer, go to the partial view.
            var stat = ControllerContext.HttpContext.Application["Stat"] as Stat;
            return PartialView(stat.PageVisits.Take(10));
        }
        /// <summary>
        /// Result messages for posts are filled in with the post's title.
        /// </summary>
        protected override string[] GetMessageParams(PostInfo model)
        {
            return new string[] { model.Title };
        }

        /// <summary>
        /// Names every settable component in Resolve attributes; the body itself is empty.
        /// </summary>
        [Resolve("PostComponent")]
        [Resolve("CategoryComponent")]
        [Resolve("StatComponent")]
        [Resolve("AuthorComponent")]
        [Resolve("TagComponent")]
        [Resolve("DocumentComponent")]
        public override void ResolveComponents()
        {
        }
    }
}
