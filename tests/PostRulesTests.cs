using System;
using System.Threading;
using LiteBlog.Common.Entities;
using LiteBlog.Components;
using LiteBlog.Components.Enums;
using Xunit;

namespace LiteBlog.Tests
{
    public class PostRulesTests
    {
        private readonly BlogComp _blog = new BlogComp();
        private readonly PostComp _posts = new PostComp();

        public PostRulesTests()
        {
            Site.UseNewDataFolder();
        }

        private DraftPost Publish(string title, DateTime time, string category = null, string tag = null)
        {
            var post = new DraftPost { Title = title, Time = time, CatID = category };
            if (tag != null)
            {
                post.Tags.Add(tag);
            }
            var info = post.AsPostInfo();
            _blog.Create(info);
            post.DraftID = info.FileID;
            _posts.Save(post);
            _blog.Publish(post);
            return post;
        }

        [Fact]
        public void PublishGivesTheSlugInPlaceOfTheDraftAndAnEditReplacesThePost()
        {
            var post = Publish("Hello, World!", DateTime.Now.AddDays(-1));
            Assert.True(DraftPost.IsDraft(post.DraftID));
            Assert.Equal("hello-world", post.FileID);
            Assert.False(DraftPost.IsDraft(post.FileID));
            Assert.Null(_blog.Get(post.DraftID));
            Assert.Equal("hello-world-2", Publish("hello world", DateTime.Now).FileID);

            var stored = _posts.Load("hello-world");
            stored.Comments.Add(new Comment { ID = "c1" });
            Store.Save("posts/hello-world", stored);
            var edit = _posts.EditPublished("hello-world");
            Assert.Equal(DraftType.Published, edit.Type);
            edit.Title = "Hello again";
            _posts.Save(edit);
            _blog.Publish(edit);
            Assert.Equal("hello-again", edit.FileID);
            Assert.Single(_posts.Load("hello-again").Comments);
            Assert.Equal(new[] { "hello-world-2", "hello-again" }, _blog.Get().ConvertAll(p => p.FileID));
        }

        [Fact]
        public void UnpublishGivesADraftAgainWithItsComments()
        {
            Publish("Old news", DateTime.Now);
            var stored = _posts.Load("old-news");
            stored.Comments.Add(new Comment { ID = "c1" });
            Store.Save("posts/old-news", stored);

            string id;
            Assert.Equal(MethodResult.UnpublishSuccess, _blog.Unpublish("old-news", out id));
            Assert.True(DraftPost.IsDraft(id));
            Assert.Empty(_blog.GetPublished());
            Assert.Single(Assert.IsType<DraftPost>(_posts.Load(id)).Comments);
        }

        [Fact]
        public void APostWithATimeAheadWaitsUntilItsTimeHasCome()
        {
            var post = Publish("Later", DateTime.Now.AddSeconds(2));
            _blog.PublishScheduled();
            Assert.Empty(_blog.GetPublished());
            Assert.NotNull(_blog.Get(post.DraftID));

            Thread.Sleep(2500);
            _blog.PublishScheduled();
            Assert.Equal("later", _blog.GetPublished()[0].FileID);
            Assert.Null(_blog.Get(post.DraftID));
        }

        [Fact]
        public void PostExistsWhateverTheCaseAndGivesTheStoredId()
        {
            var post = Publish("Case Post", DateTime.Now);
            string id;
            Assert.True(_blog.PostExists("CASE-Post", out id));
            Assert.Equal("case-post", id);
            Assert.False(_blog.PostExists(post.DraftID, out id));
        }

        [Fact]
        public void PostsByCategoryTagAndMonthHoldOnlyThosePublished()
        {
            Publish("One", new DateTime(2020, 5, 1), "news", "a");
            Publish("Two", new DateTime(2020, 6, 1), "misc", "b");
            var draft = new PostInfo { Title = "Draft", Time = new DateTime(2020, 5, 2), CatID = "news" };
            draft.Tags.Add("a");
            _blog.Create(draft);

            Assert.Equal("one", Assert.Single(_blog.GetPostsByCategory("news")).FileID);
            Assert.Equal("two", Assert.Single(_blog.GetPostsByTag("b")).FileID);
            Assert.Equal("one", Assert.Single(_blog.GetPostsByMonth(2020, 5)).FileID);
            Assert.Equal("May 2020", new ArchiveComp().Get(5, 2020).Name);
            Assert.Null(new ArchiveComp().Get(7, 2020));
        }

        [Fact]
        public void DeletingAnAttachmentRemovesItFromThePost()
        {
            var post = Publish("With file", DateTime.Now);
            var stored = _posts.Load(post.FileID);
            stored.Documents.Add("a.png");
            Store.Save("posts/" + post.FileID, stored);

            Assert.True(_posts.DeleteAttachment(post.FileID, "a.png"));
            Assert.Empty(_posts.Load(post.FileID).Documents);
            Assert.False(_posts.DeleteAttachment(post.FileID, "a.png"));
        }
    }
}
