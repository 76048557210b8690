using System.Text.RegularExpressions;
using Xunit;

namespace LiteBlog.Tests
{
    /// <summary>The categories and tags screens, over HTTP.</summary>
    public class CategoryTagScreenTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test signs in with its own session.
        /// </summary>
        private readonly Site _site = new Site();

        public CategoryTagScreenTests()
        {
            _site.SignIn();
        }

        [Fact]
        public void CategoriesAreManagedAndReordered()
        {
            var a = AdminScreenTests.NewId();
            var b = AdminScreenTests.NewId();
            Assert.Contains("Category created", _site.Post("Category/Create", "CatID", a, "Name", a));
            _site.Post("Category/Create", "CatID", b, "Name", b);
            Assert.Contains("Category updated", _site.Post("Category/Update", "olid", b, "CatID", b, "Name", b + "x"));
            Assert.Contains("value=\"" + b + "x\"", _site.Get("Category/Manage"));
            // The comma-separated order is kept both in the stored list and in the statistics
            // widget.
            _site.Post("Category/Reorder", "order", b + "," + a);
            var json = _site.Get("Category/Get");
            Assert.True(json.IndexOf("\"CatID\":\"" + b) < json.IndexOf("\"CatID\":\"" + a));
            var widget = _site.Get("Home/Statistics");
            Assert.True(widget.IndexOf("Category/Index/" + b) < widget.IndexOf("Category/Index/" + a));

            // A saved draft using the category is enough to block its deletion. Data carries the
            // new post's id.
            var draft = Regex.Match(_site.Post("Post/Save", "Title", "Uses " + a, "CatID", a, "Time", "2024-01-01"), "\"Data\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("Category deletion failed", _site.PostWithToken("Category/Delete/" + a));
            // Deleting the draft frees the category again.
            _site.PostWithToken("Post/Delete/" + draft);
            // A link followed, or a post without the page's token, deletes nothing.
            Assert.Contains("Page not found", _site.Get("Category/Delete/" + a));
            Assert.Contains("anti-forgery", _site.Post("Category/Delete/" + a));
            Assert.Contains("value=\"" + a + "\"", _site.Get("Category/Manage"));
            Assert.Contains("Category deleted", _site.PostWithToken("Category/Delete/" + a));
            _site.PostWithToken("Category/Delete/" + b);
            Assert.DoesNotContain(a, _site.Get("Category/Manage"));
        }

        [Fact]
        public void TagsAreManagedAndDuplicatesRefused()
        {
            var t = AdminScreenTests.NewId();
            Assert.Contains("Tag created", _site.Post("Tag/Create", "TagId", t, "Name", t));
            // The same id with a new name reports the id. A new id with the same name reports the
            // name.
            Assert.Contains("Tag ID already exists", _site.Post("Tag/Create", "TagId", t, "Name", "other"));
            Assert.Contains("Tag name already exists", _site.Post("Tag/Create", "TagId", t + "2", "Name", t));
            Assert.Contains("Tag updated", _site.Post("Tag/Update", "olid", t, "TagId", t, "Name", t + "x"));
            Assert.Contains("value=\"" + t + "x\"", _site.Get("Tag/Manage"));
            Assert.Contains("Tag deleted", _site.PostWithToken("Tag/Delete/" + t));
            Assert.DoesNotContain(t, _site.Get("Tag/Manage"));
        }

        [Fact]
        public void EmptyIdOrNameIsRefused()
        {
            // Empty id and name are refused by validation, both reported in one answer.
            var answer = _site.Post("Category/Create", "CatID", "", "Name", "");
            Assert.Contains("The CatID field is required.", answer);
            Assert.Contains("The Name field is required.", answer);
            Assert.Contains("The TagId field is required.", _site.Post("Tag/Create", "TagId", "", "Name", "x"));
        }
    }
}
