/*
 * Declares argument-less publish and backup actions, plus the blog and backup components they use.
 */
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface IScheduleController : IController
    {
        ActionResult Publish();
        ActionResult Backup();
        IBlogComp BlogComponent { get; set; }
        IBackupComp BackupComponent { get; set; }
    }
}
