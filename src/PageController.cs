/*
 * Serves the blog's static pages: admin actions list, compose, save, publish and unpublish pages,
 * and the public Index action renders a page by id. The single IPageComp arrives in the
 * constructor and is also handed to the base class, whose _component serves the generic Get and
 * Create calls, while _pageComponent serves the page-specific GetPublished, Publish and Unpublish
 * calls. The Ajax actions answer with JSON holding a result model and, for Save and Publish, the
 * page's FileId.
 */
using System.Web.Mvc;
using System.Web.Script.Serialization;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Models;
namespace LiteBlog.Controllers
{
    public class PageController : CompController<Page, string>, IPageController
    {
        /// <summary>
        /// The constructor argument, kept with its IPageComp type so the page-specific methods are
        /// reachable.
        /// </summary>
        IPageComp _pageComponent;
        public PageController(IPageComp pageComp):base(pageComp)
        {
            _pageComponent = pageComp;
        }

        /// <summary>
        /// Every page's Body is blanked before the list is rendered; a null or empty list goes to
        /// the view unchanged.
        /// </summary>
        public override ActionResult Manage()
        {
            var pages = _component.Get();
            if (pages != null && pages.Count > 0)
            {
                foreach (var page in pages)
                {
                    page.Body = string.Empty;
                }
            }
            return View("Manage", GetAdminLayout(), pages);
        }

        public override ActionResult Update(string olid, Page model)
        {
            return base.Update(olid, model);
        }

        [PageExceptionFilter]
        public ActionResult Index(string id)
        {
            // Visitors go through GetPublished, whereas the authorized Preview below uses plain
            // Get; a null result becomes PageNotFound.
            var page = _pageComponent.GetPublished(id);
            if (page == null)
            {
                return PageNotFound();
            }
            return View("Index", GetSiteLayout(), page);
        }

        [HttpGet]
        [Authorize]
        [AjaxExceptionFilter]
        public ActionResult Preview(string id)
        {
            var page = _component.Get(id);
            if (page == null)
            {
                return PageNotFound();
            }
            // Same Index view as the public page, but no layout is passed.
            return View("Index", page);
        }

        [Authorize]
        [PageExceptionFilter]
        [HttpGet]
        public ActionResult Compose(string id)
        {
            Page page = null;
            // An empty id starts a new page whose FileId is a fresh GUID, so the client already
            // holds an id when it first saves or publishes.
            if (string.IsNullOrEmpty(id))
            {
                page = new Page();
                page.FileId = System.Guid.NewGuid().ToString();
            }
            else
            {
                page = _component.Get(id);
            }

            JavaScriptSerializer js = new JavaScriptSerializer();
            // The page reaches the view as a JSON string in ViewBag, not as the model; an unknown
            // id makes Get return null, which serializes as null.
            ViewBag.Json = js.Serialize(page);

            return View("Compose", GetAdminLayout());
        }

        [Authorize]
        [ValidateInput(false)]
        [AjaxExceptionFilter]
        [ValidateFilter]
        [HttpPost]
        public ActionResult Save(Page page)
        {
            MethodResult result = _component.Create(page);

            // Saving a page that already exists makes Create return DuplicateId, so repeated saves
            // of the same page still report PageSaved.
            if (result == MethodResult.DuplicateId)
            {
                result = MethodResult.PageSaved; //We are ignoring duplicate id.
            }

            // The message parameter is the current time, such as 03:07:45 PM.
            var resultModel = GetResultModel(result, LiteBlog.Common.Components.DateTimeHelper.Now.ToString("hh:mm:ss tt"));
            ResultModelWithData<string> data = new ResultModelWithData<string>(resultModel, page.FileId);
            return Json(data);
        }

        [Authorize]
        [ValidateInput(false)]
        [AjaxExceptionFilter]
        [HttpPost]
        public ActionResult Publish(Page page)
        {
            MethodResult result = _pageComponent.Publish(page);

            var resultModel = GetResultModel(result, page.Title);
            ResultModelWithData<string> data = new ResultModelWithData<string>(resultModel, page.FileId);

            return Json(data);
        }

        [Authorize]
        [AjaxExceptionFilter]
        [HttpPost]
        public ActionResult Unpublish(Page page)
        {
            // Only FileId drives the unpublish; Title just fills the message, and the bare result
            // model is returned without a FileId.
            MethodResult result = _pageComponent.Unpublish(page.FileId);
            var resultModel = GetResultModel(result, page.Title);
            return Json(resultModel);
        }

        /// <summary>
        /// Result messages for pages are filled in with the page's FileId.
        /// </summary>
        protected override string[] GetMessageParams(Page model)
        {
            return new string[] { model.FileId };
        }

        /// <summary>
        /// Left empty because the only component comes through the constructor.
        /// </summary>
        public override void ResolveComponents()
        {     
        }
    }
}
