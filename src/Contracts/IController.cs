/*
 * Base contract for controllers: a component resolution hook, the settings component and the
 * current user model.
 */
using LiteBlog.Components.Contracts;
using LiteBlog.Models;
namespace LiteBlog.Controllers.Contracts
{
    public interface IController
    {
        void ResolveComponents();
        ISettingsComp SettingsComponent { get; set; }
        UserModel UserModel { get; set; }
    }
}
