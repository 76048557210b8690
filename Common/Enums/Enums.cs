/*
 * Small enums for feed formats, setting kinds and sitemap kinds; SettingType has a single member.
 */
namespace LiteBlog.Common.Enums
{
    public enum FeedType
    {
        Atom,
        RSS
    }

    public enum SettingType
    {
        Background
    }

    public enum SiteMapType
    {
        PageSitemap,
        PostSitemap,
        CategorySitemap,
        AuthorSitemap
    }
}
