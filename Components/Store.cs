using System.IO;
using System.Xml.Serialization;

namespace LiteBlog.Components
{
    /// <summary>
    /// The data store: each value is an XML file in the data folder; a missing file reads as a new value.
    /// Names: "settings", "authors", "categories", "tags", "pages", "stat", "posts" (the blog index of
    /// drafts and published posts) and "posts/{id}" (a whole post with its comments).
    /// </summary>
    public static class Store
    {
        private static readonly object Lock = new object();

        public static string PathOf(string name)
        {
            return Path.Combine(ConfigComp.DataFolder, name + ".xml");
        }

        public static T Load<T>(string name) where T : new()
        {
            var path = PathOf(name);
            lock (Lock)
            {
                if (!File.Exists(path))
                {
                    return new T();
                }
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
        }

        public static void Save<T>(string name, T value)
        {
            var path = PathOf(name);
            lock (Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = File.Create(path))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                }
            }
        }

        public static void Delete(string name)
        {
            lock (Lock)
            {
                File.Delete(PathOf(name));
            }
        }
    }
}
