/*
 * Adds viewing, preview and compose by page id, and save, publish and unpublish taking the whole
 * Page, to the generic controller contract.
 */
using LiteBlog.Common.Entities;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IPageController :
        ICompController<Page, string>
    {
        ActionResult Index(string id);
        ActionResult Preview(string id);
        ActionResult Compose(string id);
        ActionResult Save(Page page);
        ActionResult Publish(Page page);
        ActionResult Unpublish(Page page);
    }
}
