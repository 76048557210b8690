/*
 * Shared create, read, update and delete logic for entity lists kept as one store file. The
 * subclass supplies the store name, how to read an entity's id and name, and how to tell whether a
 * blog-index entry uses an id. Every operation reloads the whole list from Store, and each write
 * saves the whole list back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>
    /// Entities kept as one list, each with a unique id and name (categories, tags); one that a post
    /// in the index uses can not be deleted.
    /// </summary>
    public abstract class NamedComp<T>
    {
        private readonly string _store;
        private readonly Func<T, string> _id;
        private readonly Func<T, string> _name;
        /// <summary>
        /// Given an index entry and an id, tells whether that entry refers to the entity. TagComp
        /// checks the entry's Tags.
        /// </summary>
        private readonly Func<PostInfo, string, bool> _uses;

        protected NamedComp(string store, Func<T, string> id, Func<T, string> name, Func<PostInfo, string, bool> uses)
        {
            _store = store;
            _id = id;
            _name = name;
            _uses = uses;
        }

        public virtual List<T> Get()
        {
            return Load();
        }

        public T Get(string id)
        {
            // This lookup compares ids exactly, while Check compares ids ignoring case. Find gives
            // default(T) (null for a class) when nothing matches.
            return Load().Find(e => _id(e) == id);
        }

        public MethodResult Create(T entity)
        {
            var entities = Load();
            var result = Check(entities, entity, MethodResult.CreateSuccess);
            if (result == MethodResult.CreateSuccess)
            {
                entities.Add(entity);
                Store.Save(_store, entities);
            }
            return result;
        }

        public MethodResult Update(string olid, T entity)
        {
            var entities = Load();
            var index = entities.FindIndex(e => _id(e) == olid);
            if (index < 0)
            {
                return MethodResult.Failure;
            }
            // The entry being replaced is left out of the check, so an entity may keep its own id
            // and name or change their case. Renaming "csharp" to "CSharp" passes, but renaming it
            // to "Dotnet" while "dotnet" exists gives DuplicateId.
            var result = Check(entities.Where(e => _id(e) != olid), entity, MethodResult.UpdateSuccess);
            if (result == MethodResult.UpdateSuccess)
            {
                // The new entity takes the old one's index, so list order is kept.
                entities[index] = entity;
                Store.Save(_store, entities);
            }
            return result;
        }

        public MethodResult Delete(string id)
        {
            // Every entry of the blog index is checked, drafts included. Deleting an entity that
            // any entry uses fails without changing the store.
            if (Store.Load<List<PostInfo>>("posts").Any(p => _uses(p, id)))
            {
                return MethodResult.Failure;
            }
            var entities = Load();
            // An id that matches nothing still saves the list and reports DeleteSuccess.
            entities.RemoveAll(e => _id(e) == id);
            Store.Save(_store, entities);
            return MethodResult.DeleteSuccess;
        }

        private MethodResult Check(IEnumerable<T> others, T entity, MethodResult success)
        {
            // Ids are checked before names, so an entity that clashes on both reports DuplicateId.
            if (others.Any(e => string.Equals(_id(e), _id(entity), StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateId;
            }
            if (others.Any(e => string.Equals(_name(e), _name(entity), StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateName;
            }
            return success;
        }

        private List<T> Load()
        {
            return Store.Load<List<T>>(_store);
        }
    }
}
