using System;
using System.Text.RegularExpressions;
using Xunit;

namespace LiteBlog.Tests
{
    /// <summary>Comments over HTTP: a reader posts them, the admin manages them, approved ones show.</summary>
    public class CommentScreenTests
    {
        private readonly Site _admin = new Site(ReadingScreenTests.Desktop);
        private readonly Site _reader = new Site(ReadingScreenTests.Desktop);
        private readonly string _post;

        public CommentScreenTests()
        {
            _admin.SignIn();
            _post = ReadingScreenTests.Publish(_admin, "Comments " + Guid.NewGuid().ToString("N"), "01/01/2000");
        }

        /// <summary>A reader's comment "{text} {post id}"; gives its id.</summary>
        private string Comment(string text)
        {
            var json = _reader.Post("Comment/Create", "FileID", _post, "Name", "Ann", "Text", text + " " + _post);
            return Regex.Match(json, "\"ID\":\"([^\"]+)\"").Groups[1].Value;
        }

        [Fact]
        public void ReaderPostsACommentThatWaitsAndEmptyOnesAreRefused()
        {
            Assert.Contains("It will appear after admin approval", _reader.Post("Comment/Create", "FileID", _post, "Name", "Ann", "Text", "Waiting " + _post));
            Assert.DoesNotContain("Waiting " + _post, _reader.Get("Post/Index/" + _post));
            var json = _reader.Post("Comment/Create", "FileID", _post, "Name", "", "Text", "");
            Assert.Contains("The Name field is required.", json);
            Assert.Contains("The Text field is required.", json);
        }

        [Fact]
        public void ManageListsUpdatesApprovesRejectsAndDeletesOneOrSeveral()
        {
            string one = Comment("One"), two = Comment("Two"), three = Comment("Three");
            Assert.Contains("href=\"/Post/Index/" + _post + "\"", _admin.Get("Comment/Manage"));
            Assert.Contains("Comment updated", _admin.Post("Comment/Update", "olid", one, "ID", one, "FileID", _post, "Name", "Bo", "Text", "Edited " + _post, "FormattedTime", "01-Feb-2020 03:04 PM"));
            var manage = _admin.Get("Comment/Manage");
            Assert.Matches(one + "\" />[^<]*<a[^>]*>[^<]*</a>\\s*01-Feb-2020 03:04 PM", manage);
            Assert.Contains("Edited " + _post, manage);
            foreach (var action in new[] { "Approve", "Reject", "Delete" })
            {
                _admin.Get("Comment/" + action + "/" + one);
            }
            Assert.Matches(one + "\" />[^<]*<a[^>]*>[^<]*</a>\\s*[^<]* waiting", _admin.Get("Comment/Manage"));
            Assert.Contains("Comment approved successfully", _admin.PostWithToken("Comment/Approve/" + one));
            Assert.Contains("Comment rejected successfully", _admin.PostWithToken("Comment/Reject/" + one));
            Assert.Contains("Comment deleted successfully", _admin.PostWithToken("Comment/Delete/" + one));
            Assert.Contains("Comments approved successfully.", _admin.PostWithToken("Comment/Approve?id=" + two + "," + three));
            Assert.Contains("Comments rejected successfully.", _admin.PostWithToken("Comment/Reject?id=" + two + "," + three));
            Assert.Contains("Comments deleted successfully.", _admin.PostWithToken("Comment/Delete?id=" + two + "," + three));
            Assert.DoesNotContain(_post, _admin.Get("Comment/Manage"));
        }

        [Fact]
        public void OnlyApprovedCommentsShowOnThePostRecentAndWidget()
        {
            var shown = Comment("Shown");
            var rejected = Comment("Rejected");
            Comment("Waiting");
            _admin.PostWithToken("Comment/Approve/" + shown);
            _admin.PostWithToken("Comment/Reject/" + rejected);
            foreach (var page in new[] { "Post/Index/" + _post, "Comment/Recent", "" })
            {
                var html = _reader.Get(page);
                Assert.Contains("Shown " + _post, html);
                Assert.DoesNotContain("Rejected " + _post, html);
                Assert.DoesNotContain("Waiting " + _post, html);
            }
        }
    }
}
