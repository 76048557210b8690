using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>The tags with their counts of published posts; one a post uses can not be deleted.</summary>
    public class TagComp : ITagComp
    {
        private const string Name = "tags";

        public List<Tag> Get()
        {
            var posts = Store.Load<List<PostInfo>>("posts").Where(p => !DraftPost.IsDraft(p.FileID)).ToList();
            var tags = Load();
            tags.ForEach(t => t.Count = posts.Count(p => p.Tags.Contains(t.TagId)));
            return tags;
        }

        public Tag Get(string id)
        {
            return Load().Find(t => t.TagId == id);
        }

        public MethodResult Create(Tag tag)
        {
            var tags = Load();
            var result = Check(tags, tag, MethodResult.CreateSuccess);
            if (result == MethodResult.CreateSuccess)
            {
                tags.Add(tag);
                Save(tags);
            }
            return result;
        }

        public MethodResult Update(string olid, Tag tag)
        {
            var tags = Load();
            var index = tags.FindIndex(t => t.TagId == olid);
            if (index < 0)
            {
                return MethodResult.Failure;
            }
            var result = Check(tags.Where(t => t.TagId != olid), tag, MethodResult.UpdateSuccess);
            if (result == MethodResult.UpdateSuccess)
            {
                tags[index] = tag;
                Save(tags);
            }
            return result;
        }

        public MethodResult Delete(string id)
        {
            if (Store.Load<List<PostInfo>>("posts").Any(p => p.Tags.Contains(id)))
            {
                return MethodResult.Failure;
            }
            var tags = Load();
            tags.RemoveAll(t => t.TagId == id);
            Save(tags);
            return MethodResult.DeleteSuccess;
        }

        private static MethodResult Check(IEnumerable<Tag> others, Tag tag, MethodResult success)
        {
            if (others.Any(t => string.Equals(t.TagId, tag.TagId, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateId;
            }
            if (others.Any(t => string.Equals(t.Name, tag.Name, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateName;
            }
            return success;
        }

        private List<Tag> Load()
        {
            return Store.Load<List<Tag>>(Name);
        }

        private void Save(List<Tag> tags)
        {
            Store.Save(Name, tags);
        }
    }
}
