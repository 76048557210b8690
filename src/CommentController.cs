/*
 * Handles posting and moderating comments. Visitors post anonymously through Create, which stamps
 * the sender address and the server time before storing the comment. Authorized users approve,
 * reject or delete one or several comments at once by passing comma-separated ids. Each action
 * maps the component's outcome to a MethodResult, builds a result model with GetResultModel and
 * returns it as JSON. Update keeps the stored time when the submitted time text cannot be parsed,
 * while Recent and Widget render approved comments.
 */
using System;
using System.Globalization;
using System.Linq;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Models;
namespace LiteBlog.Controllers {
    public class CommentController : CompController<Comment, string>, ICommentController {
        #region Fields
        private ICommentComp _commentComponent;
        #endregion
        #region Constructor
        public CommentController(ICommentComp commentComp)
            : base(commentComp) {
            _commentComponent = commentComp;
        }
        #endregion
        #region Comment methods
        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.AuthorizeAttribute]
        [System.Web.Mvc.HttpPostAttribute]
        [System.Web.Mvc.ValidateAntiForgeryTokenAttribute]
        public System.Web.Mvc.ActionResult Approve(string id) {
            // Split keeps empty entries, so "a," yields two ids, one of them empty, and selects
            // the multiple-approve message; Reject and Delete split the same way.
            string[] ids = id.Split(',');
            foreach (string commentId in ids) {
                _commentComponent.Approve(commentId);
            }
            // More than one id picks the plural message; the only message parameter is an empty
            // string.
            var methodResult = ids.Length > 1 ? MethodResult.MultipleApproveSuccess : MethodResult.ApproveSuccess;
            var resultModel = this.GetResultModel(methodResult, new string[] { string.Empty });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        [System.Web.Mvc.AuthorizeAttribute]
        [Filters.AjaxExceptionFilter]
        [System.Web.Mvc.HttpPostAttribute]
        [System.Web.Mvc.ValidateAntiForgeryTokenAttribute]
        public System.Web.Mvc.ActionResult Reject(string id) {
            string[] ids = id.Split(',');
            foreach (string commentId in ids) {
                _commentComponent.Reject(commentId);
            }
            var methodResult = ids.Length > 1 ? MethodResult.MultipleRejectSuccess : MethodResult.RejectSuccess;
            var resultModel = this.GetResultModel(methodResult, new string[] { string.Empty });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }
        #endregion
        /// <summary>
        /// Request validation is turned off, so comment text containing markup reaches the action
        /// instead of being rejected first.
        /// </summary>
        [System.Web.Mvc.AllowAnonymousAttribute]
        [System.Web.Mvc.ValidateInputAttribute(false)]
        public override System.Web.Mvc.ActionResult Create(Comment comment) {
            // Request can be null when the action runs without an HTTP request, and the address is
            // only recorded when one exists.
            if (this.Request != null) {
                comment.Ip = this.Request.UserHostAddress;
            }
            // The server's time overrides any time sent with the comment.
            comment.Time = DateTimeHelper.Now;
            var methodResult = this._component.Create(comment);

            Models.ResultModel resultModel = this.GetResultModel(methodResult, new string[] { string.Empty });
            // The response returns the comment object, with Ip and Time now set, alongside the
            // result.
            Models.ResultModelWithData<Comment> model = new ResultModelWithData<Comment>(resultModel, comment);
            return this.Json(model, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        public override System.Web.Mvc.ActionResult Delete(string id) {
            // Ids are deleted one by one, so if one delete throws, those before it stay deleted.
            string[] ids = id.Split(',');
            foreach (string commentId in ids) {
                this._commentComponent.Delete(commentId);
            }
            var methodResult = ids.Length > 1 ? MethodResult.MultipleDeleteSuccess : MethodResult.DeleteSuccess;
            var resultModel = this.GetResultModel(methodResult, new string[] { string.Empty });
            return this.Json(resultModel, System.Web.Mvc.JsonRequestBehavior.AllowGet);
        }

        [System.Web.Mvc.HttpGetAttribute]
        public override System.Web.Mvc.ActionResult Manage() {
            return base.Manage();
        }

        [System.Web.Mvc.ValidateInputAttribute(false)]
        public override System.Web.Mvc.ActionResult Update(string olid, Comment model) {
            DateTime time;
            // FormattedTime must match ConfigComp.DateFormat exactly, read with the current
            // culture because the provider is null. If parsing fails, the stored comment's time is
            // kept. If olid matches no comment, time keeps the DateTime.MinValue that
            // TryParseExact leaves on failure.
            if (!DateTime.TryParseExact(model.FormattedTime, ConfigComp.DateFormat, null, DateTimeStyles.None, out time)) {
                var stored = _commentComponent.Get(olid);
                time = stored != null ? stored.Time : time;
            }
            model.Time = time;
            return base.Update(olid, model);
        }

        public System.Web.Mvc.ActionResult Recent() {
            // Every approved comment is shown, in the order GetApproved returns them.
            var comments = this._commentComponent.GetApproved();
            return View("Recent", GetSiteLayout(), comments);
        }

        public System.Web.Mvc.ActionResult Widget() {
            // The widget shows only the first ten approved comments in GetApproved's order.
            var comments = this._commentComponent.GetApproved().Take(10);
            return this.PartialView("Widget", comments);
        }

        public override void ResolveComponents() {
        }
    }
}
