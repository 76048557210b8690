/*
 * Tags on NamedComp, keyed by TagId; Get also fills each tag's count of published posts.
 */
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>The tags with their counts of published posts.</summary>
    public class TagComp : NamedComp<Tag>, ITagComp
    {
        public TagComp()
            : base("tags", t => t.TagId, t => t.Name, (p, id) => p.Tags.Contains(id))
        {
        }

        public override List<Tag> Get()
        {
            var posts = new BlogComp().GetPublished();
            var tags = base.Get();
            // Counts come from published posts only and are set on the freshly loaded tags. They
            // are not saved.
            tags.ForEach(t => t.Count = posts.Count(p => p.Tags.Contains(t.TagId)));
            return tags;
        }
    }
}
