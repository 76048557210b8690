/*
 * A post category with a required id and name; Order sets its place in the list.
 */
using System.ComponentModel.DataAnnotations;

namespace LiteBlog.Common.Entities
{
    public class Category
    {
        [Required]
        public string CatID { get; set; }
        [Required]
        public string Name { get; set; }
        public int Order { get; set; }
    }
}
