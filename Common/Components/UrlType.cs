namespace LiteBlog.Common.Components
{
    /// <summary>What a list of posts is filtered by.</summary>
    public enum UrlType
    {
        Blog,
        Category,
        Tag,
        Archive
    }
}
