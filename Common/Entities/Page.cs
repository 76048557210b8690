/*
 * A standalone page with a required title, a body and a published flag.
 */
using System.ComponentModel.DataAnnotations;

namespace LiteBlog.Common.Entities
{
    public class Page
    {
        public string FileId { get; set; }
        [Required]
        public string Title { get; set; }
        public string Body { get; set; }
        public bool Published { get; set; }
    }
}
