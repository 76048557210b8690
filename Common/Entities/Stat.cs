/*
 * Holds counts of hits and feeds, plus per-post visit counts. Each visit entry names its post by
 * file id and title.
 */
using System.Collections.Generic;

namespace LiteBlog.Common.Entities
{
    public class Stat
    {
        public Stat()
        {
            // PageVisits starts empty rather than null.
            PageVisits = new List<PageVisit>();
        }

        public int Hits { get; set; }
        public int Feeds { get; set; }
        /// <summary>The posts' visit counts, most visited first.</summary>
        public List<PageVisit> PageVisits { get; set; }
    }

    public class PageVisit
    {
        public string FileID { get; set; }
        public string Title { get; set; }
        public int Visits { get; set; }
    }
}
