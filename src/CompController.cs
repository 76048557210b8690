using LiteBlog.Common.Components;
using LiteBlog.Components.Contracts;
using LiteBlog.Controllers.Contracts;
using LiteBlog.Controllers.Filters;
using LiteBlog.Models;
using System.Web.Mvc;

namespace LiteBlog.Controllers
{
	/// <summary>
	/// Represents the controller base for the components
	/// </summary>
    /// <typeparam name="T">The component's entity type</typeparam>
    /// <typeparam name="U">The component's entity key</typeparam>
	public abstract class CompController<T, U> : BaseController, ICompController<T, U> {
		protected IComp<T, U> _component;

		#region Setup

		/// <summary>
		/// Resolves all propies that depends
		/// on the component
		/// </summary>
		public abstract void ResolveComponents();
		
		/// <summary>
		/// Returns the actual component
		/// </summary>
		/// <typeparam name="V">The component's type</typeparam>
		/// <returns>The component</returns>
        public V GetComponent<V>() {
			// Casting through object lets the unconstrained V be converted. It throws
			// InvalidCastException if the component does not implement V.
			return (V)(object)_component;
		}

		#endregion

        public CompController(IComp<T, U> component) {
            _component = component;
        }

		/// <summary>
		/// Shows the manage view for the component
		/// </summary>
		/// <returns>Returns a view along his model</returns>
		[Authorize, HttpGet, PageExceptionFilter]
		public virtual ActionResult Manage()
		{
			//Get entities
			var result = _component.Get();

			// The layout is chosen per request, so mobile devices get the tablet admin layout.
			return View("Manage", GetAdminLayout(), result);
		}

		/// <summary>
		/// Creates an entity and inserts it into the database
		/// </summary>
		/// <param name="model">The entity to persist</param>
		/// <returns>Returns a json result indicating wether the entity has been created</returns>
		[Authorize, ValidateFilter, HttpPost, AjaxExceptionFilter]
        public virtual ActionResult Create(T model)
		{
			//create entity			
			var result = _component.Create(model);			
			// The message values come from the submitted model, not from what the component
			// stored.
			var resultModel = GetResultModel(result, GetMessageParams(model));
			//return json object with the result and appropriate message
			return Json(resultModel);
		}

		/// <summary>
		/// Updates an entity
		/// </summary>
		/// <param name="model">The entity to update</param>
		/// <returns>Returns a json result indicating wether the entity has been updated</returns>
		[Authorize, HttpPost, ValidateFilter, AjaxExceptionFilter]
        public virtual ActionResult Update(string olid, T model)
		{
			//update entity
			var result = _component.Update(olid, model);
			var resultModel = GetResultModel(result, GetMessageParams(model));
			return Json(resultModel);
		}

		/// <summary>
		/// Deletes an entity
		/// </summary>
		/// <param name="id">The id of the entity to delete</param>
		/// <returns>Returns a json result indicating wether the entity has been deleted</returns>
		[Authorize, HttpPost, ValidateAntiForgeryToken, AjaxExceptionFilter]
        public virtual ActionResult Delete(U id)
		{
			// The entity is read before deletion so its message values can still be built
			// afterwards. If it is missing, two empty strings fill values[0] and values[1].
			var entity = _component.Get(id);
			var result = _component.Delete(id);
			var resultModel = GetResultModel(result, entity != null ? GetMessageParams(entity) : new string[] { string.Empty, string.Empty });
			return Json(resultModel, JsonRequestBehavior.AllowGet);
		}

		/// <summary>
		/// Returns a list of paramters to be used with the messages.
		/// Any class that use the messages, needs to complete this method.
		/// </summary>
		/// <param name="model">Entity information</param>		
		/// <returns></returns>
		protected virtual string[] GetMessageParams(T model) { return new string[] { string.Empty, string.Empty }; }
		
	}
}
