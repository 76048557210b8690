using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace LiteBlog.Common.Entities
{
    public class Tag
    {
        [Required]
        public string TagId { get; set; }
        [Required]
        public string Name { get; set; }
        /// <summary>The published posts that carry the tag.</summary>
        [XmlIgnore]
        public int Count { get; set; }
        /// <summary>The tag cloud's size class.</summary>
        [XmlIgnore]
        public string Class { get; set; }
    }
}
