/*
 * Declares settings actions: a GET and POST update pair, background upload, backup, generation,
 * and an access-code callback taking code and state, plus backup, document and site map
 * components.
 */
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ISettingsController : IController
    {
        ActionResult Backup();
        ActionResult Generate();
        ActionResult GetAccessCode(string code, string state);
        ActionResult Update();
        ActionResult Update(Settings settings);
        ActionResult Upload();
        IBackupComp BackupComponent { get; set; }
        IDocumentComp DocumentComponent { get; set; }
        ISiteMapComp SiteMapComponent { get; set; }
    }
}
