/*
 * Adds unlock, make-primary and disable actions, each keyed by author id, to the generic component
 * controller contract.
 */
using LiteBlog.Common.Entities;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IAuthorController :
        ICompController<Author, string>
    {
        ActionResult Unlock(string id);
        ActionResult MakePrimary(string id);
        ActionResult Disable(string id, bool enable=false);
    }
}
