/*
 * A post's index entry as written to the store. FormattedTime is not serialized, and Month and
 * Year are derived from Time.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LiteBlog.Common.Entities
{
    /// <summary>
    /// A post's entry in the blog index.
    /// </summary>
    public class PostInfo
    {
        public PostInfo()
        {
            // Tags starts as an empty list, so tag lookups on a new entry never meet a null.
            Tags = new List<string>();
        }

        public string FileID { get; set; }
        public string Title { get; set; }
        public DateTime Time { get; set; }
        [XmlIgnore]
        public string FormattedTime { get; set; }
        /// <summary>
        /// These are read-only, so the XML serializer skips them and they are recomputed from Time
        /// after loading.
        /// </summary>
        public int Month { get { return Time.Month; } }
        public int Year { get { return Time.Year; } }
        public string CatID { get; set; }
        public List<string> Tags { get; set; }
        public string Author { get; set; }
    }
}
