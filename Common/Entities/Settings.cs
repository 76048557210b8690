/*
 * The blog's settings, including the time zone id the date helper reads and the backup service's
 * client id, secret and access token.
 */
using System.ComponentModel.DataAnnotations;

namespace LiteBlog.Common.Entities
{
    public class Settings
    {
        /// <summary>The settings of a blog that has saved none.</summary>
        public Settings()
        {
            Name = "My Blog";
            PostCount = 5;
            Skin = "Green";
            // Defaults to the machine's own time zone id, which TimeZoneInfo can look up again by
            // id.
            TimeZone = System.TimeZoneInfo.Local.Id;
        }

        [Required]
        public string Name { get; set; }
        public string Tagline { get; set; }
        public string ImageUrl { get; set; }
        public bool UseImage { get; set; }
        /// <summary>
        /// Model validation accepts only values from 1 to 20.
        /// </summary>
        [Range(1, 20)]
        public int PostCount { get; set; }
        public string Skin { get; set; }
        public string TimeZone { get; set; }
        public string Background { get; set; }
        public bool ShouldBackup { get; set; }
        /// <summary>
        /// The backup component fills these: the key and secret on the first connect, and the token
        /// after exchanging the service's code.
        /// </summary>
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public string AccessToken { get; set; }
    }
}
