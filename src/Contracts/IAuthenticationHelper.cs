/*
 * Wraps sign-in by name, sign-out and a settable default URL.
 */
using LiteBlog.Common.Entities;
namespace LiteBlog.Controllers.Contracts
{
    public interface IAuthenticationHelper
    {
        string DefaultUrl { set; get; }
        void SignIn(string name);
        void SignOut();
    }
}
