/*
 * Gives derived controllers shared plumbing: the settings and cache components, a wrapper around
 * the current user, helpers that build views and JSON, and the choice of layout for each request.
 * GetResultModel turns a MethodResult into a ResultModel. It takes the message text from
 * MessageHelper, keyed by the runtime controller's type name, and fills it from the caller's
 * values. GetSettings needs SettingsComponent to be assigned before it runs. So does the mobile
 * branch of GetSiteLayout. GetSiteLayout compares the device's reported width against the two
 * column thresholds declared below.
 */
using System.Web;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Helpers;
using LiteBlog.Models;
using System;
using System.Web.Mvc;
using WURFL;

namespace LiteBlog.Controllers {
	/// <summary>
	/// Represents the base controller that all controllers will inherit from.
	/// </summary>
	public class BaseController : Controller {

		/// <summary>
		/// Width in pixels below which a mobile device is given the two-column layout, unless the
		/// single-column threshold also applies.
		/// </summary>
		private static readonly int TwoColumnLayoutWidth = 755;
		/// <summary>
		/// Width in pixels below which a mobile device stops getting the full three-column layout.
		/// </summary>
		private static readonly int ThreeColumnLayoutWidth = 970;

		#region properties

		/// <summary>
		/// Assigned from outside the class. It stays null until then, and GetSettings and the
		/// mobile path of GetSiteLayout dereference it.
		/// </summary>
		public ISettingsComp SettingsComponent { get; set; }

        public ICacheComp CacheComponent { get; set; }

		/// <summary>
		/// Encapsulates user stored in <see cref="HttpContext.User"/> 
		/// </summary>
		public UserModel UserModel { get; set; }

		/// <summary>
		/// Calls Load on every use, with no caching at this level, so callers that need several
		/// values should keep the returned Settings.
		/// </summary>
		protected Settings GetSettings() {
			return SettingsComponent.Load();
		}
		
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseController"/> class.
		/// </summary>
		public BaseController() {
			// Captured once when the controller is constructed, so the wrapper holds whatever User
			// returned at that moment.
			UserModel = new UserModel(User);
		}

		#endregion

		#region IController Members

		/// <summary>
		/// Shows page not found view
		/// </summary>
		/// <returns></returns>
		public ActionResult PageNotFound() {
			return View("PageNotFound");
		}

		/// <summary>
		/// Shows internal error view
		/// </summary>
		/// <param name="ex">Exception to be displayed</param>
		/// <returns></returns>
		public ActionResult ErrorPage(Exception ex) {
			// The exception itself becomes the model of the Error view.
			return View("Error", ex);
		}
		
		/// <summary>
		/// Returns a view along the specified model
		/// </summary>
		/// <param name="viewName">The view name</param>
		/// <param name="model">The model</param>
		/// <returns></returns>
		public ViewResult GetViewResult(string viewName, object model) {
			// Public pass-through to the protected View method, so code outside the controller can
			// build a view result.
			return View(viewName, model);
		}

		/// <summary>
		/// Returns a JSON serialized object
		/// </summary>
		/// <param name="model">The model used to serialized and send away</param>
		/// <returns></returns>
		public JsonResult GetJsonResult(object model) {
			// Uses the default JSON behaviour of MVC, which rejects GET requests. Callers serving
			// GET must build their own result with AllowGet.
			return Json(model);
		}

		/// <summary>
		/// Returns a json model with the result of an action with an appropriate message
		/// </summary>
		/// <param name="result">Result</param>
		/// <param name="values">Values to include in the message</param>
		/// <returns></returns>
		protected virtual ResultModel GetResultModel(MethodResult result, params string[] values) {
			// Each case sets Result and Message. A MethodResult with no case is returned as
			// constructed, with nothing set here.
			var resultModel = new ResultModel();
			// The key is the concrete controller's type name, such as AdminController. Subclasses
			// therefore get their own message texts for the same result.
			var message = MessageHelper.GetMessage(GetType().Name, result);
			switch (result)
			{
				case MethodResult.EXISTS:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.NOT_EXISTS:
					resultModel.Result = false;
					resultModel.Message = string.Format(message, values[0]);
					break;

				// WORKING and RENAMED read the second value, so callers must pass at least two
				// values. Most other formatted cases read only values[0].
				case MethodResult.WORKING:
					resultModel.Result = false;
					resultModel.Message = string.Format(message, values[1]);
					break;

				case MethodResult.RENAMED:
					resultModel.Result = false;
					resultModel.Message = string.Format(message, values[1]);
					break;

				case MethodResult.EXCEPTION:
					resultModel.Result = false;
					resultModel.Message = message;
					break;

				case MethodResult.UPDATE_ERROR:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.CREATE_ERROR:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				// Cases that assign message without formatting ignore values entirely. Login
				// relies on this by passing null, since LoginSuccess and LoginFailure never index
				// the array.
				case MethodResult.VALIDATION_ERROR:
					resultModel.Result = false;
					resultModel.Message = message;
					break;

				case MethodResult.VALIDATED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;
					
				case MethodResult.CREATED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.UPDATED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

                case MethodResult.DELETED:
                    resultModel.Result = true;
                    resultModel.Message = string.Format(message, values[0]);
                    break;

				case MethodResult.EDITED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.REFRESHED:
					resultModel.Result = true;
					resultModel.Message = message;
					break;

				case MethodResult.UPLOADED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.CHANGED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;

				case MethodResult.EXTRACTED:
					resultModel.Result = true;
					resultModel.Message = string.Format(message, values[0]);
					break;
                case MethodResult.VALIDATION_SUCCESS:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.VALIDATION_ERROR_USER:
                    resultModel.Result = false;
                    resultModel.Message = message;
                    break;
                case MethodResult.IMPORT_ERROR:
                    resultModel.Result = false;
                    resultModel.Message = message;
                    break;
                case MethodResult.CACHE_CLEARED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.SETTINGS_SAVED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.IMPORTED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.EXPORTED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.PUBLISHED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.UNPUBLISHED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.RESTORED:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.SENT:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.SEND_ERROR:
                    resultModel.Result = false;
                    resultModel.Message = message;
                    break;
                case MethodResult.LoginSuccess:
                case MethodResult.SaveSettingsSuccess:
                case MethodResult.BackupSuccessful:
                    resultModel.Result = true;
                    resultModel.Message = message;
                    break;
                case MethodResult.LoginFailure:
                case MethodResult.BackupFailed:
                    resultModel.Result = false;
                    resultModel.Message = message;
                    break;
                case MethodResult.CreateSuccess:
                case MethodResult.UpdateSuccess:
                case MethodResult.DeleteSuccess:
                case MethodResult.ChangePasswordSuccess:
                case MethodResult.PrimarySuccess:
                case MethodResult.UnlockSuccess:
                case MethodResult.DisableSuccess:
                case MethodResult.EnableSuccess:
                case MethodResult.ApproveSuccess:
                case MethodResult.MultipleApproveSuccess:
                case MethodResult.RejectSuccess:
                case MethodResult.MultipleRejectSuccess:
                case MethodResult.MultipleDeleteSuccess:
                case MethodResult.PostSaved:
                case MethodResult.PageSaved:
                case MethodResult.PublishSuccess:
                case MethodResult.UnpublishSuccess:
                    resultModel.Result = true;
                    // The whole string array is passed as the format arguments, so {0}, {1} and so
                    // on take the values in order. For example, a message with {0} and the values
                    // "admin" and "x" yields text containing "admin".
                    resultModel.Message = string.Format(message, values);
                    break;
                case MethodResult.DuplicateId:
                case MethodResult.DuplicateName:
                case MethodResult.DuplicateEmail:
                case MethodResult.Failure:
                case MethodResult.NotFound:
                case MethodResult.PrimaryRecord:
                    resultModel.Result = false;
                    // Failure-type results format the message the same way as the success group
                    // above but report Result as false.
                    resultModel.Message = string.Format(message, values);
                    break;
			}
			return resultModel;
		}
		
		#endregion

		#region Site

		protected string Skin { get; set; }

		/// <summary>
		/// Defaults to _SiteLayout for desktops, for requests not flagged as mobile, and when
		/// Request is null.
		/// </summary>
		protected string GetSiteLayout() {
			var layoutPath = "_SiteLayout";
			if (Request != null) {
				var isMobileDevice = Request.Browser.IsMobileDevice;
				if (isMobileDevice == true) {
					// The WURFL manager from settings lets DeviceHelper look up the device's width
					// from its user agent string.
					var manager = SettingsComponent.GetWurflManager();
					var maxImageWidth = DeviceHelper.GetDeviceWidth(manager, Request.UserAgent);
					// The two checks run in this order so that the narrower threshold wins. A
					// width of 800 takes only the first branch and gets _TwoColumnSiteLayout. A
					// width of 600 passes both and ends with _SingleColumnSiteLayout.
					if (maxImageWidth < ThreeColumnLayoutWidth)
					{
						layoutPath = "_TwoColumnSiteLayout";
					}
					if (maxImageWidth < TwoColumnLayoutWidth)
					{
						layoutPath = "_SingleColumnSiteLayout";
					}
				}
			}
			return layoutPath;
		}

		/// <summary>
		/// Any mobile device gets the tablet admin layout whatever its width. The null checks on
		/// Request and Browser fall back to _AdminLayout.
		/// </summary>
		protected string GetAdminLayout()
		{
			if (Request != null && Request.Browser != null && Request.Browser.IsMobileDevice)
			{
				return "_TabletAdminLayout";
			}
			return "_AdminLayout";
		}

		#endregion

	}
}
