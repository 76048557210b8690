/*
 * Categories are kept through the NamedComp base under "categories". The base is given CatID as
 * the key, Name as the name, and a test of whether a post's CatID equals a category id.
 */
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>The categories, in their order.</summary>
    public class CategoryComp : NamedComp<Category>, ICategoryComp
    {
        public CategoryComp()
            : base("categories", c => c.CatID, c => c.Name, (p, id) => p.CatID == id)
        {
        }

        public override List<Category> Get()
        {
            // OrderBy is stable, so categories with equal Order keep the base's order.
            return base.Get().OrderBy(c => c.Order).ToList();
        }
    }
}
