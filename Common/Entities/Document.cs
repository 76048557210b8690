namespace LiteBlog.Common.Entities
{
    /// <summary>An uploaded file: its id is its file name under ~/Documents/.</summary>
    public class Document
    {
        public string ID { get; set; }
        public string PhysicalPath { get; set; }
        public string VirtualPath { get; set; }
    }
}
