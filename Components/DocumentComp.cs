/*
 * Hands out a unique, filesystem-friendly file name and paths in the documents folder for an
 * upload, creating the folder if needed, and deletes such files by id.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;

namespace LiteBlog.Components
{
    /// <summary>Uploaded files under ~/Documents/, each known by its file name.</summary>
    public class DocumentComp : IDocumentComp
    {
        private const string Folder = "~/Documents/";

        public Document GetNew(string fileName)
        {
            var folder = HostingEnvironment.MapPath(Folder);
            Directory.CreateDirectory(folder);
            // Each character other than a letter, digit, underscore, dot or hyphen becomes a
            // hyphen, so "my photo (1).jpg" becomes "my-photo--1-.jpg".
            var name = Regex.Replace(Path.GetFileName(fileName), @"[^\w.-]", "-");
            var id = name;
            // The counter starts at 2 and is rebuilt from the cleaned name each time, so a taken
            // "a.pdf" tries "a-2.pdf", then "a-3.pdf", and so on.
            for (var i = 2; File.Exists(Path.Combine(folder, id)); i++)
            {
                id = Path.GetFileNameWithoutExtension(name) + "-" + i + Path.GetExtension(name);
            }
            return new Document { ID = id, PhysicalPath = Path.Combine(folder, id), VirtualPath = Folder + id };
        }

        public void Remove(string id)
        {
            // Only the file-name part of id is used, so any folder part in it is dropped.
            var path = HostingEnvironment.MapPath(Folder + Path.GetFileName(id));
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
