/*
 * An author record as the author component stores it, with its login state kept alongside.
 */
using System.ComponentModel.DataAnnotations;

namespace LiteBlog.Common.Entities
{
    public class Author
    {
        [Required]
        public string ID { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string Email { get; set; }
        public bool IsPrimary { get; set; }
        public bool Enabled { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// Holds the lowercase hex SHA-256 of the password's UTF-8 bytes, which is 64 characters,
        /// as the author component computes it.
        /// </summary>
        public string PasswordHash { get; set; }
        /// <summary>Wrong passwords in a row; five lock the author.</summary>
        public int FailedAttempts { get; set; }
    }
}
