using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>The categories, in their order; one a post uses can not be deleted.</summary>
    public class CategoryComp : ICategoryComp
    {
        private const string Name = "categories";

        public List<Category> Get()
        {
            return Load().OrderBy(c => c.Order).ToList();
        }

        public Category Get(string id)
        {
            return Load().Find(c => c.CatID == id);
        }

        public MethodResult Create(Category category)
        {
            var categories = Load();
            var result = Check(categories, category, MethodResult.CreateSuccess);
            if (result == MethodResult.CreateSuccess)
            {
                categories.Add(category);
                Save(categories);
            }
            return result;
        }

        public MethodResult Update(string olid, Category category)
        {
            var categories = Load();
            var index = categories.FindIndex(c => c.CatID == olid);
            if (index < 0)
            {
                return MethodResult.Failure;
            }
            var result = Check(categories.Where(c => c.CatID != olid), category, MethodResult.UpdateSuccess);
            if (result == MethodResult.UpdateSuccess)
            {
                categories[index] = category;
                Save(categories);
            }
            return result;
        }

        public MethodResult Delete(string id)
        {
            if (Store.Load<List<PostInfo>>("posts").Any(p => p.CatID == id))
            {
                return MethodResult.Failure;
            }
            var categories = Load();
            categories.RemoveAll(c => c.CatID == id);
            Save(categories);
            return MethodResult.DeleteSuccess;
        }

        private static MethodResult Check(IEnumerable<Category> others, Category category, MethodResult success)
        {
            if (others.Any(c => string.Equals(c.CatID, category.CatID, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateId;
            }
            if (others.Any(c => string.Equals(c.Name, category.Name, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateName;
            }
            return success;
        }

        private List<Category> Load()
        {
            return Store.Load<List<Category>>(Name);
        }

        private void Save(List<Category> categories)
        {
            Store.Save(Name, categories);
        }
    }
}
