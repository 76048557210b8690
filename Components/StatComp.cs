/*
 * Counts site hits, feed requests and visits per post. During requests it works on one shared Stat
 * object kept in application state, which Application_Start preloads, and loads it from the store
 * only when it is absent there. Each increment changes that shared object under a static lock and
 * saves it whole, so the stored file follows the live counts.
 */
using System;
using System.Collections.Generic;
using System.Web;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>The hit, feed and post visit counts, kept live in Application["Stat"] and saved.</summary>
    public class StatComp : IStatComp
    {
        private const string Name = "stat";
        private static readonly object Lock = new object();

        public Stat Load()
        {
            // Without a current request nothing is cached, and each call reads the store again.
            var application = HttpContext.Current != null ? HttpContext.Current.Application : null;
            var stat = application != null ? application["Stat"] as Stat : null;
            if (stat == null)
            {
                stat = Store.Load<Stat>(Name);
                if (application != null)
                {
                    application["Stat"] = stat;
                }
            }
            return stat;
        }

        public void IncrementHits()
        {
            Change(stat => stat.Hits++);
        }

        public void IncrementFeeds()
        {
            Change(stat => stat.Feeds++);
        }

        public void IncrementPosts(string id)
        {
            Change(stat =>
            {
                // A post's first visit adds an entry titled from the blog index, or with its id as
                // the title when the index has no such post.
                var visit = stat.PageVisits.Find(v => v.FileID == id);
                if (visit == null)
                {
                    var post = new BlogComp().Get(id);
                    visit = new PageVisit { FileID = id, Title = post != null ? post.Title : id };
                    stat.PageVisits.Add(visit);
                }
                visit.Visits++;
                // Visits are re-sorted in descending order after every increment, so the most
                // visited post comes first.
                stat.PageVisits.Sort((a, b) => b.Visits.CompareTo(a.Visits));
            });
        }

        private void Change(Action<Stat> change)
        {
            var stat = Load();
            // The Stat object is shared across requests, so changes and the save are serialized
            // here to keep concurrent increments from interleaving.
            lock (Lock)
            {
                change(stat);
                Store.Save(Name, stat);
            }
        }
    }
}
