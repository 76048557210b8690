using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace LiteBlog.Tests
{
    public class WritingScreenTests
    {
        private readonly Site _site = new Site();
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WritingScreenTests()
        {
            _site.SignIn();
        }

        private static string Data(string json)
        {
            return Regex.Match(json, "\"Data\":\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void PostIsComposedSavedPublishedUnpublishedAndDeleted()
        {
            _site.Post("Category/Create", "CatID", "c" + _id, "Name", "Cat " + _id);
            _site.Post("Tag/Create", "TagId", "t" + _id, "Name", "Tag " + _id);
            var compose = _site.Get("Post/Compose");
            Assert.Contains("Cat " + _id, compose);
            Assert.Contains("Tag " + _id, compose);

            var title = "Post " + _id;
            var saved = _site.Post("Post/Save", "Title", title, "Time", "01/02/2020", "CatID", "c" + _id, "Tags", "t" + _id);
            Assert.Contains("saved at", saved);
            var draft = Data(saved);
            _site.Post("Post/Save", "DraftID", draft, "Title", title + "!", "Time", "01/02/2020");
            Assert.Contains(title + "!", _site.Get("Post/Compose/" + draft));
            Assert.Matches(title + "!</td>\\s*<td>02-Jan-2020", _site.Get("Post/Manage"));

            var id = Data(_site.Post("Post/Publish", "DraftID", draft, "Title", title, "Time", "01/02/2020"));
            Assert.Contains("Post/Index/" + id, _site.Get("Post/Manage"));
            Assert.Contains(title, _site.Get("Post/Compose/" + id));
            _site.Get("Post/Unpublish?id=" + id + "&title=" + title);
            Assert.DoesNotContain("Post not found", new Site(ReadingScreenTests.Desktop).Get("Post/Index/" + id));
            var unpublished = _site.PostWithToken("Post/Unpublish?id=" + id + "&title=" + title);
            Assert.Contains("unpublished", unpublished);
            Assert.Contains("deleted", _site.PostWithToken("Post/Delete/" + Data(unpublished)));
            Assert.DoesNotContain(title, _site.Get("Post/Manage"));
        }

        [Fact]
        public void UploadedFilesAreAttachedAndRemoved()
        {
            string a = "a" + _id, b = "b" + _id;
            var files = new MultipartFormDataContent { { new StringContent("one"), "files", a }, { new StringContent("two"), "files", b } };
            var paths = _site.Post("Post/Upload", files);
            Assert.Equal("[\"~/Documents/" + a + "\",\"~/Documents/" + b + "\"]", paths);
            Assert.Equal("one", _site.Get("Documents/" + a));

            var draft = Data(_site.Post("Post/Save", "Title", "Files", "Time", "01/02/2020", "Documents", a, "Documents", b));
            _site.PostWithToken("Post/DeleteAttachment?id=" + a + "&fileId=" + draft);
            _site.Get("Documents/" + a);
            Assert.Equal(HttpStatusCode.NotFound, _site.Response.StatusCode);
            Assert.DoesNotContain(a, _site.Get("Post/Compose/" + draft));
            _site.PostWithToken("Post/Delete/" + draft);
            _site.Get("Documents/" + b);
            Assert.Equal(HttpStatusCode.NotFound, _site.Response.StatusCode);
        }

        [Fact]
        public void PostWithATimeAheadAppearsOnlyWhenTheScheduleRunsAfterIt()
        {
            var title = "Later " + _id;
            var date = Regex.Match(_site.Get("Post/Compose"), "\"FormattedTime\":\"([^\"]*)\"").Groups[1].Value;
            var saved = _site.Post("Post/Save", "Title", title, "Time", "01/02/2020");
            var time = DateTime.ParseExact(date + Regex.Match(saved, " [0-9:]+ [AP]M").Value, "MM/dd/yyyy hh:mm:ss tt", null).AddSeconds(3).ToString("MM/dd/yyyy HH:mm:ss");
            _site.Post("Post/Publish", "DraftID", Data(saved), "Title", title, "Time", time);
            _site.Get("Schedule/Publish");
            Assert.DoesNotContain(title, _site.Get("Home/Rss"));
            Thread.Sleep(3000);
            Assert.DoesNotContain(title, _site.Get("Home/Rss"));
            _site.Get("Schedule/Publish");
            Assert.Contains(title, _site.Get("Home/Rss"));
        }

        [Fact]
        public void PageIsComposedPublishedPreviewedUpdatedAndDeleted()
        {
            var id = "p" + _id;
            var body = "<p>Body " + id;
            Assert.Contains("saved at", _site.Post("Page/Save", "FileId", id, "Title", "Page", "Body", body));
            Assert.Contains(id, _site.Get("Page/Compose/" + id));
            Assert.Contains(body, _site.Get("Page/Preview/" + id));
            Assert.Contains("published", _site.Post("Page/Publish", "FileId", id, "Title", "Page", "Body", body));
            Assert.Contains(body, new Site().Get("Page/Index/" + id));
            Assert.Contains("unpublished", _site.Post("Page/Unpublish", "FileId", id, "Title", "Page"));
            Assert.DoesNotContain(body, new Site().Get("Page/Index/" + id));

            Assert.Contains("updated", _site.Post("Page/Update", "olid", id, "FileId", id, "Title", "Renamed " + id));
            Assert.Contains("Renamed " + id, _site.Get("Page/Manage"));
            Assert.Contains(body, _site.Get("Page/Preview/" + id));
            Assert.Contains("deleted", _site.PostWithToken("Page/Delete/" + id));
            Assert.DoesNotContain(id, _site.Get("Page/Manage"));
        }

        [Fact]
        public void EmptyTitleIsRefused()
        {
            foreach (var path in new[] { "Post/Save", "Post/Publish", "Page/Save" })
            {
                Assert.Contains("The Title field is required.", _site.Post(path, "Title", "", "FileId", "e" + _id));
            }
        }
    }
}
