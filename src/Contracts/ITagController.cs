/*
 * Adds a paged tag index, more-loading by tag id and a widget to the generic controller contract.
 */
using LiteBlog.Common.Entities;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ITagController :
        ICompController<Tag, string>
    {
        ActionResult Index(string id, int? page);
        ActionResult GetMore(string id, int page);
        ActionResult Widget();
    }
}
