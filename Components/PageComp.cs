using System.Collections.Generic;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>The pages; the published ones show on the site and in the header menu.</summary>
    public class PageComp : IPageComp
    {
        private const string Name = "pages";

        public List<Page> Get()
        {
            return Store.Load<List<Page>>(Name);
        }

        public Page Get(string id)
        {
            return Get().Find(p => p.FileId == id);
        }

        /// <summary>Saves the page as it stands (published or not): PageSaved when new, DuplicateId when it was there.</summary>
        public MethodResult Create(Page page)
        {
            var old = Get(page.FileId);
            page.Published = old != null && old.Published;
            Put(page.FileId, page);
            return old == null ? MethodResult.PageSaved : MethodResult.DuplicateId;
        }

        /// <summary>Stores the page under olid; it keeps its published state, and its body when none is posted (as from the list).</summary>
        public MethodResult Update(string olid, Page page)
        {
            var old = Get(olid);
            if (old != null)
            {
                page.Body = page.Body ?? old.Body;
                page.Published = old.Published;
            }
            Put(olid, page);
            return MethodResult.UpdateSuccess;
        }

        public MethodResult Delete(string id)
        {
            var pages = Get();
            pages.RemoveAll(p => p.FileId == id);
            Store.Save(Name, pages);
            return MethodResult.DeleteSuccess;
        }

        public MethodResult Publish(Page page)
        {
            page.Published = true;
            Put(page.FileId, page);
            return MethodResult.PublishSuccess;
        }

        public MethodResult Unpublish(string fileId)
        {
            var page = Get(fileId);
            if (page != null)
            {
                page.Published = false;
                Put(fileId, page);
            }
            return MethodResult.UnpublishSuccess;
        }

        public Page GetPublished(string id)
        {
            var page = Get(id);
            return page != null && page.Published ? page : null;
        }

        public List<Page> GetPagesInHeaderMenu()
        {
            return Get().FindAll(p => p.Published);
        }

        /// <summary>Stores the page in place of the one with the id, or adds it.</summary>
        private void Put(string id, Page page)
        {
            var pages = Get();
            var index = pages.FindIndex(p => p.FileId == id);
            if (index < 0)
            {
                pages.Add(page);
            }
            else
            {
                pages[index] = page;
            }
            Store.Save(Name, pages);
        }
    }
}
