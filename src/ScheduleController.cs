/*
 * Exposes two scheduled tasks as actions that return empty responses. Publish requires an
 * authenticated user and hands scheduled posts to the blog component. Backup runs a backup only
 * when the loaded settings enable it.
 */
using LiteBlog.Common.Components;
using LiteBlog.Common.Enums;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using System.Web.Mvc;
using System.Web.Script.Serialization;
namespace LiteBlog.Controllers
{
    public class ScheduleController :
        BaseController, IScheduleController
    {
        public ScheduleController()
        {
        }
        public IBlogComp BlogComponent { set; get; }
        public IBackupComp BackupComponent { set; get; }

        [PageExceptionFilter]
        [Resolve("BlogComponent")]
        [Authorize]
        public ActionResult Publish()
        {
            BlogComponent.PublishScheduled();
            return new EmptyResult();
        }

        [PageExceptionFilter]
        [Resolve("BackupComponent")]
        public ActionResult Backup()
        {
            var settings = SettingsComponent.Load();
            // When ShouldBackup is false, the request still succeeds with an empty result and
            // nothing is backed up.
            if (settings.ShouldBackup)
            {
                BackupComponent.Backup();
            }

            return new EmptyResult();
        }

        [Resolve("BlogComponent")]
        [Resolve("BackupComponent")]
        public void ResolveComponents()
        {
        }
    }
}
