/*
 * Builds the archive months from the published posts on every call and keeps no stored list of its
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    public class ArchiveComp : IArchiveComp
    {
        /// <summary>The months that have published posts, newest first.</summary>
        public List<ArchiveMonth> Get()
        {
            // Posts come newest first, and Distinct keeps first appearances in order, so the
            // result has one entry per month, newest first.
            return new BlogComp().GetPublished().Select(p => new ArchiveMonth(p.Month, p.Year)).Distinct(ArchiveMonth.Comparer).ToList();
        }

        public ArchiveMonth Get(int month, int year)
        {
            // Returns null when no published post falls in that month.
            return Get().Find(m => m.Month == month && m.Year == year);
        }
    }
}
