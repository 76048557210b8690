/*
 * Declares archive actions keyed by year and month, with an optional or a required page number,
 * archive and widget views, and four settable components.
 */
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IArchiveController : IController
    {
        ActionResult Index(int year, int month, int? page);
        ActionResult GetMore(int year, int month, int page);
        ActionResult Archive();
        ActionResult Widget();
        IBlogComp BlogComponent { get; set; }
        IArchiveComp ArchiveComponent { get; set; }
        IAuthorComp AuthorComponent { get; set; }
        IPostComp PostComponent { get; set; }
    }
}
