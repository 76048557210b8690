/*
 * Declares blog and admin stylesheet actions and a skin change by id.
 */
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ISkinController : IController
    {
        ActionResult Blog();
        ActionResult Admin();
        ActionResult Change(string id);
    }
}
