using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace LiteBlog.Common.Entities
{
    /// <summary>
    /// A reader's comment; it is stored in its post's file and shows once approved.
    /// </summary>
    public class Comment
    {
        public string ID { get; set; }
        public string FileID { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string Text { get; set; }
        public string Ip { get; set; }
        public DateTime Time { get; set; }
        [XmlIgnore]
        public string FormattedTime { get; set; }
        public bool Approved { get; set; }
        public bool Rejected { get; set; }
    }
}
