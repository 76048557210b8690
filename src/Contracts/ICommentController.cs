/*
 * Adds approve and reject by comment id, plus recent and widget views, to the generic component
 * controller contract.
 */
using LiteBlog.Common.Entities;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ICommentController :
        ICompController<Comment, string>
    {
        ActionResult Approve(string id);
        ActionResult Reject(string id);
        ActionResult Recent();
        ActionResult Widget();
    }
}
