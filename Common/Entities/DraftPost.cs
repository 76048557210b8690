using System.ComponentModel.DataAnnotations;

namespace LiteBlog.Common.Entities
{
    public enum DraftType
    {
        New,
        Draft,
        Published
    }

    /// <summary>
    /// A post being written: a new one, a draft, or a copy of a published post.
    /// </summary>
    [MetadataType(typeof(DraftPostMetadata))]
    public class DraftPost : Post
    {
        /// <summary>Every draft's id starts so; a published post's id is a slug, which never holds '_'.</summary>
        public const string DraftPrefix = "draft_";

        public string DraftID { get; set; }
        public DraftType Type { get; set; }

        public static bool IsDraft(string id)
        {
            return id != null && id.StartsWith(DraftPrefix);
        }

        public PostInfo AsPostInfo()
        {
            return new PostInfo { FileID = FileID, Title = Title, Time = Time, CatID = CatID, Tags = Tags, Author = Author };
        }
    }

    /// <summary>The validation of a draft's inherited members.</summary>
    public class DraftPostMetadata
    {
        [Required]
        public string Title { get; set; }
    }
}
