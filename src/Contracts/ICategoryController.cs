/*
 * Extends the generic controller for categories with reordering from one order string, a paged
 * index and more-loading by category id, widget and listing actions, plus three settable
 * components.
 */
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ICategoryController :
        ICompController<Category, string>
    {
        ActionResult Reorder(string order);
        ActionResult Index(string id, int? page);
        ActionResult GetMore(string id, int page);
        ActionResult Widget();
        ActionResult Get();
        IBlogComp BlogComponent { get; set; }
        IPostComp PostComponent { get; set; }
        IAuthorComp AuthorComponent { get; set; }
    }
}
