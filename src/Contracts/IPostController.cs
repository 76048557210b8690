/*
 * Extends the generic controller for PostInfo. Compose, save and publish work on DraftPost
 * instead, and attachments are uploaded or deleted by file id, with deletion also taking the post
 * id.
 */
using LiteBlog.Common.Entities;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IPostController :
        ICompController<PostInfo, string>
    {
        ActionResult Compose(string id);
        ActionResult Index(string id);
        ActionResult Publish(DraftPost post);
        ActionResult Unpublish(string id, string title);
        ActionResult Save(DraftPost post);
        ActionResult Upload(string fileId);
        ActionResult DeleteAttachment(string id, string fileId);
        ActionResult Widget();
    }
}
