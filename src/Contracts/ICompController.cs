/*
 * Generic manage, create, update and delete contract: T is the edited model and U the delete key
 * type, while GetComponent returns a component of requested type V.
 */
using LiteBlog.Components.Contracts;
using System.Web.Mvc;
namespace LiteBlog.Controllers.Contracts
{
    public interface ICompController<T, U> : IController
    {
        ActionResult Manage();
        ActionResult Create(T model);
        ActionResult Update(string olid, T model);
        ActionResult Delete(U id);
        V GetComponent<V>();
    }
}
