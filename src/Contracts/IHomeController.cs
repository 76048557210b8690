/*
 * Declares the home page's paged index, title, statistics, widget, and Atom and RSS feed actions,
 * with the six components those actions use as settable properties.
 */
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IHomeController : IController
    {
        ActionResult Index(int? page);
        ActionResult Title();
        ActionResult Statistics();
        ActionResult Widget();
        ActionResult Atom();
        ActionResult Rss();
        IBlogComp BlogComponent { get; set; }
        IPostComp PostComponent { get; set; }
        IAuthorComp AuthorComponent { get; set; }
        IStatComp StatComponent { get; set; }
        IPageComp PageComponent { get; set; }
        IFeedComp FeedComponent { get; set; }
    }
}
