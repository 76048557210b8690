using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Models;

using System;
using System.Web.Mvc;
using System.Web.Security;

namespace LiteBlog.Controllers
{
	/// <summary>
	/// Represents a controller that leads user the admin section of the application.
	/// </summary>
	public class AdminController : BaseController, IAdminController
	{
		private IAuthenticationHelper _auth;
		#region Properties

		public IPageComp PageComponent { get; set; }

		public IAuthorComp AuthorComponent { get; set; }

		/// <summary>
		/// The helper has no setter; it is fixed by the constructor for the controller's lifetime.
		/// </summary>
		public IAuthenticationHelper AuthenticationHelper { get { return _auth; } }

		#endregion

		#region Constructor

		public AdminController(IAuthenticationHelper auth) {
			_auth = auth;
		}
		#endregion

		#region Menu

		/// <summary>
		/// Displays the menu at the top of the administration area
		/// </summary>
		/// <returns></returns>
		public ActionResult Menu()
		{
			return PartialView("MenuControl");
		}

        /// <summary>
        /// Displays the title of the administration area
        /// </summary>
        /// <returns></returns>
        [Resolve("PageComponent")]
        public ActionResult Title() {
            var pages = PageComponent.GetPagesInHeaderMenu();
            var settings = SettingsComponent.Load();
            ViewBag.Title = settings.Name;
            ViewBag.UseImage = settings.UseImage;
            ViewBag.ImageUrl = settings.ImageUrl;

			ViewData["IsAuthenticated"] = User.Identity.IsAuthenticated;
			// Anonymous requests get an empty user name rather than null.
			ViewData["UserName"] = (User.Identity.IsAuthenticated) ? User.Identity.Name : string.Empty;

			return PartialView("TitleControl", pages);
        }
		#endregion

		#region Password

		/// <summary>
		/// Displays a form to the user in order to change his/her password
		/// </summary>
		/// <returns></returns>
		[Authorize]
		[HttpGet]
		public ActionResult ChangePassword()
		{
			return View();
		}

		/// <summary>
		/// Validates and updates the user's password
		/// </summary>
		/// <param name="model">Info about the user</param>
		/// <returns>JSON object showing a result</returns>
		[ValidateFilter]
		[AjaxExceptionFilter]
		[HttpPost]
		[Authorize]
        [Resolve("AuthorComponent")]
		public ActionResult ChangePassword(ChangePasswordModel model)
		{
            // The current password must validate first. ChangePassword runs only on LoginSuccess;
            // otherwise the validation result itself is reported.
            var result = AuthorComponent.ValidateUser(model.Name, model.Password);

            //if password is correct
            if (result == MethodResult.LoginSuccess) {
                result = AuthorComponent.ChangePassword(model.Name, model.Password, model.NewPassword);
            }

			//we get a message acording the result made in comp
			var resultModel = GetResultModel(result, model.Name);
			//return json object with the result and appropriate message
			return Json(resultModel);
		}

		#endregion

		#region Login

		/// <summary>
		/// Displays the login form
		/// </summary>
		/// <returns></returns>
        [Resolve("AuthorComponent")]
        [PageExceptionFilter]
		public ActionResult Index()
		{
            // When no author exists at all, a primary, enabled author with ID and name "admin" is
            // created before the login form is shown, so there is an account to log in with. The
            // check runs on every visit, but creation happens only while the author count is zero.
            if (AuthorComponent.Get().Count == 0) {
                var author = new Author();
                author.ID = "admin";
                author.Name = "admin";
                author.Email = "admin@blog.example";
                author.IsPrimary = true;
                author.Enabled = true;
                AuthorComponent.Create(author);
            }

            var defaultUrl = AuthenticationHelper.DefaultUrl;

			//Test user profile, if the referrer is the site itself, return to the referrer page.
			//Otherwise, pass the site's url.
			if (HttpContext.Request.UrlReferrer != null &&
				HttpContext.Request.Url.Authority == HttpContext.Request.UrlReferrer.Authority)
			{
				//same blog site
				var referrerPath = HttpContext.Request.UrlReferrer.AbsolutePath;
				var applicationPath = HttpContext.Request.ApplicationPath;
				// A site at the root treats a referrer of "/" as the home page and keeps the
				// default URL. Under an application path such as "/blog", a referrer of "/blog/"
				// plays that role. Any other same-authority referrer path becomes the target after
				// login.
				if (applicationPath.Equals("/"))
				{
					//applicationPath is "/"
					if (!referrerPath.Equals("/")) { defaultUrl = referrerPath; }
				}
				else if (applicationPath.Length > 1)
				{
					//application path 
					if (!referrerPath.Equals(applicationPath + "/")) { defaultUrl = referrerPath; }
				}
			}

			var returnUrl = Request.QueryString["ReturnUrl"];
			// A ReturnUrl is used only when it is non-empty and Url.IsLocalUrl accepts it.
			// Anything else, such as an absolute URL to another host, falls back to the URL chosen
			// from the referrer.
			ViewBag.ReturnUrl = string.IsNullOrEmpty(returnUrl) || !Url.IsLocalUrl(returnUrl) ?
				defaultUrl : returnUrl;
			return View();
		}

		/// <summary>
		/// Validates the user credentials imputed and checks if he has access to the system
		/// </summary>
		/// <param name="model">Credentials about the user</param>
		/// <returns>JSON object showing a result</returns>
        [Resolve("AuthorComponent")]
		[HttpPost]
		[ValidateFilter]
		[AjaxExceptionFilter]
		public ActionResult Login(LoginModel model)
		{
			var result = AuthorComponent.ValidateUser(model.Name, model.Password);
			if (result == MethodResult.LoginSuccess)
			{
                // The sign-in happens only after ValidateUser returns LoginSuccess. Other results
                // just produce the JSON message.
                AuthenticationHelper.SignIn(model.Name);
			}
			// A null literal reaches the params parameter as a null array. Only result codes whose
			// case in GetResultModel reads no values can be reported here.
			var resultModel = GetResultModel(result, null);
			//return json object with the result and appropriate message
			return Json(resultModel);
		}

		#endregion

		#region Logout

		/// <summary>
		/// Logs off the blog's administration. After that, the user can't make any changes in the blog.
		/// </summary>
		/// <returns>Redirects the user to the login page</returns>
		[Authorize]
		public ActionResult Logout()
		{
            AuthenticationHelper.SignOut();
			return RedirectToAction("Index");
		}

		#endregion

		#region ResolveComponent
        /// <summary>
        /// Resolves components
        /// </summary>
        [Resolve("PageComponent")]
        [Resolve("AuthorComponent")]
		public void ResolveComponents() { }

		#endregion
	}
}
