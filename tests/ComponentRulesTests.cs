using System.Collections.Generic;
using LiteBlog.Common.Entities;
using LiteBlog.Components;
using LiteBlog.Components.Enums;
using Xunit;

namespace LiteBlog.Tests
{
    public class ComponentRulesTests
    {
        public ComponentRulesTests()
        {
            Site.UseNewDataFolder();
        }

        private static Author NewAuthor(string id, bool primary = false)
        {
            return new Author { ID = id, Name = id, Email = id + "@blog.example", Enabled = true, IsPrimary = primary };
        }

        private static void SavePost(string id, string catId, string tagId)
        {
            Store.Save("posts", new List<PostInfo> { new PostInfo { FileID = id, CatID = catId, Tags = { tagId } } });
            Store.Save("posts/" + id, new Post { FileID = id });
        }

        [Fact]
        public void DuplicateIdNameOrEmailIsRefused()
        {
            var authors = new AuthorComp();
            Assert.Equal(MethodResult.CreateSuccess, authors.Create(NewAuthor("ann")));
            Assert.Equal(MethodResult.DuplicateId, authors.Create(NewAuthor("ann")));
            var other = NewAuthor("bob");
            other.Email = "ann@blog.example";
            Assert.Equal(MethodResult.DuplicateEmail, authors.Create(other));

            var categories = new CategoryComp();
            Assert.Equal(MethodResult.CreateSuccess, categories.Create(new Category { CatID = "a", Name = "A" }));
            Assert.Equal(MethodResult.DuplicateId, categories.Create(new Category { CatID = "a", Name = "B" }));
            Assert.Equal(MethodResult.DuplicateName, categories.Create(new Category { CatID = "b", Name = "A" }));
            Assert.Equal(MethodResult.UpdateSuccess, categories.Update("a", new Category { CatID = "a", Name = "A", Order = 2 }));

            var tags = new TagComp();
            Assert.Equal(MethodResult.CreateSuccess, tags.Create(new Tag { TagId = "t", Name = "T" }));
            Assert.Equal(MethodResult.DuplicateName, tags.Create(new Tag { TagId = "u", Name = "T" }));
        }

        [Fact]
        public void PrimaryAuthorCanNotBeDeletedOrDisabled()
        {
            var authors = new AuthorComp();
            authors.Create(NewAuthor("admin", true));
            Assert.Equal(MethodResult.PrimaryRecord, authors.Delete("admin"));
            Assert.Equal(MethodResult.PrimaryRecord, authors.Disable("admin", false));
            Assert.NotNull(authors.Get("admin"));
        }

        [Fact]
        public void WrongPasswordsLockAndADisabledAuthorCanNotSignIn()
        {
            var authors = new AuthorComp();
            authors.Create(NewAuthor("ann"));
            for (var i = 0; i < 4; i++)
            {
                Assert.Equal(MethodResult.LoginFailure, authors.ValidateUser("ann", "wrong"));
            }
            Assert.Equal(MethodResult.LoginSuccess, authors.ValidateUser("ann", "ann"));
            for (var i = 0; i < 5; i++)
            {
                authors.ValidateUser("ann", "wrong");
            }
            Assert.Equal(MethodResult.LoginFailure, authors.ValidateUser("ann", "ann"));
            Assert.Equal(MethodResult.UnlockSuccess, authors.Unlock("ann"));
            Assert.Equal(MethodResult.LoginSuccess, authors.ValidateUser("ann", "ann"));

            Assert.Equal(MethodResult.DisableSuccess, authors.Disable("ann", false));
            Assert.Equal(MethodResult.LoginFailure, authors.ValidateUser("ann", "ann"));
        }

        [Fact]
        public void CategoryOrTagInUseCanNotBeDeleted()
        {
            SavePost("a-post", "news", "mono");
            var categories = new CategoryComp();
            categories.Create(new Category { CatID = "news", Name = "News" });
            Assert.Equal(MethodResult.Failure, categories.Delete("news"));
            Assert.NotNull(categories.Get("news"));

            var tags = new TagComp();
            tags.Create(new Tag { TagId = "mono", Name = "Mono" });
            Assert.Equal(MethodResult.Failure, tags.Delete("mono"));
            Assert.Equal(1, tags.Get()[0].Count);
        }

        [Fact]
        public void PageIsSavedEvenWhenItsIdExistsAndShowsOnlyWhenPublished()
        {
            var pages = new PageComp();
            Assert.Equal(MethodResult.PageSaved, pages.Create(new Page { FileId = "p", Title = "One" }));
            Assert.Null(pages.GetPublished("p"));
            Assert.Equal(MethodResult.PublishSuccess, pages.Publish(new Page { FileId = "p", Title = "One" }));
            Assert.Equal(MethodResult.DuplicateId, pages.Create(new Page { FileId = "p", Title = "Two" }));
            Assert.Equal("Two", pages.GetPublished("p").Title);
            Assert.Equal(MethodResult.UnpublishSuccess, pages.Unpublish("p"));
            Assert.Null(pages.GetPublished("p"));
            Assert.Empty(pages.GetPagesInHeaderMenu());
        }

        [Fact]
        public void NewCommentWaitsForApproval()
        {
            SavePost("a-post", "news", "mono");
            var comments = new CommentComp();
            var comment = new Comment { FileID = "a-post", Name = "Ann", Text = "Hi", Approved = true };
            Assert.Equal(MethodResult.CreateSuccess, comments.Create(comment));
            var stored = comments.Get(comment.ID);
            Assert.False(stored.Approved || stored.Rejected);
            Assert.Empty(comments.GetApproved());
            Assert.Equal(MethodResult.ApproveSuccess, comments.Approve(comment.ID));
            Assert.Single(comments.GetApproved());
        }
    }
}
