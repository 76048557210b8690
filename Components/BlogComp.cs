/*
 * Keeps the blog index under "posts" in the store and each post's full file under "posts/<id>".
 * Draft ids start with the draft prefix. Publishing moves a draft to a slug id made from its
 * title, and unpublishing moves it back under a fresh draft id; each move deletes the old file and
 * rewrites the index entry. Posts published with a future time go into the "scheduled" list and
 * stay drafts until a call to PublishScheduled finds their time has passed. Reader-facing lists
 * come from GetPublished, newest first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>
    /// The blog index ("posts") of drafts and published posts. A post published with a time still
    /// ahead stays a draft, its id kept in "scheduled", until PublishScheduled finds its time has come.
    /// </summary>
    public class BlogComp : IBlogComp
    {
        private const string Name = "posts";
        private const string Scheduled = "scheduled";

        public static string NewDraftId()
        {
            // The id is "draft_" followed by 32 hex digits, which IsDraft recognises.
            return DraftPost.DraftPrefix + Guid.NewGuid().ToString("N");
        }

        public List<PostInfo> Get()
        {
            return Store.Load<List<PostInfo>>(Name);
        }

        public PostInfo Get(string id)
        {
            return Get().Find(p => p.FileID == id);
        }

        public MethodResult Create(PostInfo info)
        {
            // Any FileID the caller set is replaced, and only the index entry is written here, no
            // post file.
            info.FileID = NewDraftId();
            var posts = Get();
            posts.Add(info);
            Store.Save(Name, posts);
            return MethodResult.CreateSuccess;
        }

        /// <summary>Replaces the entry olid with info, or adds info when there is none.</summary>
        public MethodResult Update(string olid, PostInfo info)
        {
            var posts = Get();
            var index = posts.FindIndex(p => p.FileID == olid);
            // An unknown olid appends info instead of failing, so this serves as both insert and
            // replace.
            if (index < 0)
            {
                posts.Add(info);
            }
            else
            {
                posts[index] = info;
            }
            Store.Save(Name, posts);
            return MethodResult.UpdateSuccess;
        }

        public MethodResult Delete(string id)
        {
            var posts = Get();
            posts.RemoveAll(p => p.FileID == id);
            Store.Save(Name, posts);
            // Delete always reports success, including for an id with no entry or no file.
            DeleteFile(id);
            return MethodResult.DeleteSuccess;
        }

        public List<PostInfo> GetPublished()
        {
            // An entry counts as published when its id lacks the draft prefix.
            return Get().Where(p => !DraftPost.IsDraft(p.FileID)).OrderByDescending(p => p.Time).ToList();
        }

        public List<PostInfo> GetPostsByCategory(string catId)
        {
            return GetPublished().FindAll(p => p.CatID == catId);
        }

        public List<PostInfo> GetPostsByTag(string tagId)
        {
            // Tag ids match exactly, case-sensitively.
            return GetPublished().FindAll(p => p.Tags.Contains(tagId));
        }

        public List<PostInfo> GetPostsByMonth(int year, int month)
        {
            return GetPublished().FindAll(p => p.Year == year && p.Month == month);
        }

        public bool PostExists(string id, out string id2)
        {
            // Matching ignores case, and id2 returns the stored spelling; for example, "My-Post"
            // finds "my-post".
            var post = GetPublished().Find(p => string.Equals(p.FileID, id, StringComparison.OrdinalIgnoreCase));
            id2 = post != null ? post.FileID : null;
            return post != null;
        }

        /// <summary>
        /// Publishes the saved draft under a slug of its title, replacing the published post it is a
        /// copy of (whose comments it takes); a post whose time is ahead is only scheduled.
        /// </summary>
        public MethodResult Publish(DraftPost post)
        {
            var scheduled = Store.Load<List<string>>(Scheduled);
            // The draft's id is removed first so that publishing it again never lists it twice; a
            // future time adds it back.
            scheduled.Remove(post.DraftID);
            var ahead = post.Time > DateTimeHelper.Now;
            if (ahead)
            {
                scheduled.Add(post.DraftID);
            }
            Store.Save(Scheduled, scheduled);
            if (ahead)
            {
                // A scheduled post reports PublishSuccess but keeps its draft id and file.
                return MethodResult.PublishSuccess;
            }

            var posts = Get();
            // The draft's entry and file go before the slug is chosen, so they never block a name.
            posts.RemoveAll(p => p.FileID == post.DraftID);
            DeleteFile(post.DraftID);
            var comments = post.Comments;
            // The published original is replaced only for a copy of a published post that still
            // has its index entry. Its stored comments then win over the draft's, since readers
            // may have commented meanwhile.
            if (post.Type == DraftType.Published && !DraftPost.IsDraft(post.FileID) && posts.RemoveAll(p => p.FileID == post.FileID) > 0)
            {
                comments = Store.Load<Post>(Name + "/" + post.FileID).Comments;
                DeleteFile(post.FileID);
            }

            // For example, "Hello, World!" becomes "hello-world", and a title with no letters or
            // digits becomes "post".
            var slug = Regex.Replace((post.Title ?? string.Empty).ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
            slug = slug.Length > 0 ? slug : "post";
            var id = slug;
            // Suffixes start at 2: if "hello-world" and "hello-world-2" exist, the id becomes
            // "hello-world-3". The replaced original was removed above, so it keeps its own slug
            // when the title is unchanged.
            for (var i = 2; posts.Exists(p => string.Equals(p.FileID, id, StringComparison.OrdinalIgnoreCase)); i++)
            {
                id = slug + "-" + i;
            }

            var published = PostComp.Copy<Post>(post, id);
            published.Comments = comments;
            Save(posts, published);
            // The draft object now carries the published id for the caller.
            post.FileID = id;
            return MethodResult.PublishSuccess;
        }

        /// <summary>Makes a published post a draft again under a new draft id, with its comments.</summary>
        public MethodResult Unpublish(string id, out string newId)
        {
            newId = null;
            var posts = Get();
            // Draft ids are refused. The removal only changes the list in memory until Save writes
            // it.
            if (DraftPost.IsDraft(id) || posts.RemoveAll(p => p.FileID == id) == 0)
            {
                return MethodResult.NotFound;
            }
            newId = NewDraftId();
            // The file is read before DeleteFile removes it, so this order matters.
            var draft = PostComp.Copy<DraftPost>(Store.Load<Post>(Name + "/" + id), newId);
            draft.DraftID = newId;
            draft.Type = DraftType.Draft;
            DeleteFile(id);
            Save(posts, draft);
            return MethodResult.UnpublishSuccess;
        }

        public void PublishScheduled()
        {
            var scheduled = Store.Load<List<string>>(Scheduled);
            // Ids whose draft entry is gone are dropped, and the pruned list is saved before
            // publishing.
            scheduled.RemoveAll(id => Get(id) == null);
            Store.Save(Scheduled, scheduled);
            foreach (var id in scheduled)
            {
                // The cast throws unless the stored file is read back as a DraftPost. Publish
                // reloads and rewrites "scheduled" itself, while this loop walks its own copy.
                var post = (DraftPost)Store.Load<Post>(Name + "/" + id);
                if (post.Time <= DateTimeHelper.Now)
                {
                    Publish(post);
                }
            }
        }

        public void DeleteAttachments(string id)
        {
            var documents = new DocumentComp();
            // Removes each document named by the post, through the document component.
            Store.Load<Post>(Name + "/" + id).Documents.ForEach(documents.Remove);
        }

        /// <summary>Writes the post's file and adds its entry to the index.</summary>
        private static void Save(List<PostInfo> posts, Post post)
        {
            // Each comment is stamped with the file it now lives in, after a move between a draft
            // and a published id.
            post.Comments.ForEach(c => c.FileID = post.FileID);
            Store.Save(Name + "/" + post.FileID, post);
            posts.Add(new PostInfo { FileID = post.FileID, Title = post.Title, Time = post.Time, CatID = post.CatID, Tags = post.Tags, Author = post.Author });
            Store.Save(Name, posts);
        }

        private static void DeleteFile(string id)
        {
            // The existence check lets moves and deletes go ahead when there is no file.
            if (File.Exists(Store.PathOf(Name + "/" + id)))
            {
                Store.Delete(Name + "/" + id);
            }
        }
    }
}
