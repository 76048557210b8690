/*
 * Builds the syndication feed from the published posts. It loads each post in full for its title,
 * body and time, and titles the feed with the blog's name and tagline. It needs a current HTTP
 * request to know the host.
 */
using System;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Web;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>The feed of the published posts, linked on the requesting host.</summary>
    public class FeedComp : IFeedComp
    {
        public SyndicationFeed GetFeed()
        {
            var settings = new SettingsComp().Load();
            // Resolving "/" against the request URL keeps only scheme, host and port, so every
            // link is absolute on the host that was asked.
            var root = new Uri(HttpContext.Current.Request.Url, "/");
            var posts = new PostComp();
            var items = new BlogComp().GetPublished().Select(info =>
            {
                var post = posts.Load(info.FileID);
                var link = new Uri(root, "/Post/Index/" + info.FileID);
                // The link doubles as the item's id, and a post without a body gets empty HTML
                // content.
                return new SyndicationItem(post.Title, SyndicationContent.CreateHtmlContent(post.Body ?? string.Empty), link, link.ToString(), post.Time);
            });
            // ToList runs the query here, loading every published post before the feed is built.
            return new SyndicationFeed(settings.Name, settings.Tagline, root, items.ToList());
        }
    }
}
