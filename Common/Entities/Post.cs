using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LiteBlog.Common.Entities
{
    /// <summary>
    /// A whole post: its index entry, body, comments and attached documents.
    /// </summary>
    [XmlInclude(typeof(DraftPost))]
    public class Post : PostInfo
    {
        public Post()
        {
            Comments = new List<Comment>();
            Documents = new List<string>();
        }

        public string Body { get; set; }
        public DateTime UpdatedTime { get; set; }
        [XmlIgnore]
        public string FormattedUpdatedTime { get; set; }
        public List<Comment> Comments { get; set; }
        public List<string> Documents { get; set; }
    }
}
