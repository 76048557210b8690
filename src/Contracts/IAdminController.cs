/*
 * Declares the admin controller's actions: a GET and POST pair for password change, index, login,
 * logout, title and menu, plus its author and page components and a read-only authentication
 * helper.
 */
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Models;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IAdminController : IController
    {
        ActionResult ChangePassword();
        ActionResult ChangePassword(ChangePasswordModel model);
        ActionResult Index();
        ActionResult Login(LoginModel model);
        ActionResult Logout();
        ActionResult Title();
        ActionResult Menu();
        IAuthorComp AuthorComponent { get; set; }
        IPageComp PageComponent { get; set; }
        IAuthenticationHelper AuthenticationHelper { get; }
    }
}
