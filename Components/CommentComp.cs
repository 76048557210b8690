/*
 * Reads and changes readers' comments, which live inside the post files under "posts/<id>" rather
 * than in a store of their own. Every lookup walks the "posts" index, drafts included, and loads
 * each post's file. Create adds a comment only to an indexed published post. The other changes go
 * through Change, which edits the first post holding the id and saves just that post's file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>The comments, kept in their posts' files; a new one waits for approval.</summary>
    public class CommentComp : ICommentComp
    {
        /// <summary>All comments of all posts in the index, their times formatted for editing.</summary>
        public List<Comment> Get()
        {
            // A post in the index whose file holds no comments adds nothing.
            var comments = Index().SelectMany(p => Load(p.FileID).Comments).ToList();
            // FormattedTime isn't stored, so it is rebuilt on every read in the format used for
            // editing.
            comments.ForEach(c => c.FormattedTime = c.Time.ToString(ConfigComp.DateFormat));
            return comments;
        }

        public Comment Get(string id)
        {
            return Get().Find(c => c.ID == id);
        }

        /// <summary>Adds the comment, unapproved, to its published post; NotFound when there is none.</summary>
        public MethodResult Create(Comment comment)
        {
            // A draft id is refused before the index is searched, so drafts never take comments.
            if (DraftPost.IsDraft(comment.FileID) || !Index().Any(p => p.FileID == comment.FileID))
            {
                return MethodResult.NotFound;
            }
            var post = Load(comment.FileID);
            // The id and the approval flags are overwritten whatever the request carried, so a new
            // comment always starts pending. Name, text, IP and time stay as given.
            comment.ID = Guid.NewGuid().ToString("N");
            comment.Approved = false;
            comment.Rejected = false;
            post.Comments.Add(comment);
            Save(comment.FileID, post);
            return MethodResult.CreateSuccess;
        }

        /// <summary>Changes the comment's name, text and time.</summary>
        public MethodResult Update(string olid, Comment comment)
        {
            return Change(olid, (old, comments) =>
            {
                // Only name, text and time change; the approval state, IP and post stay as they
                // were.
                old.Name = comment.Name;
                old.Text = comment.Text;
                old.Time = comment.Time;
                return MethodResult.UpdateSuccess;
            });
        }

        public MethodResult Delete(string id)
        {
            return Change(id, (comment, comments) =>
            {
                comments.Remove(comment);
                return MethodResult.DeleteSuccess;
            });
        }

        public MethodResult Approve(string id)
        {
            return Change(id, (comment, comments) =>
            {
                // Approve and Reject set both flags, so after either call at most one of them is
                // true.
                comment.Approved = true;
                comment.Rejected = false;
                return MethodResult.ApproveSuccess;
            });
        }

        public MethodResult Reject(string id)
        {
            return Change(id, (comment, comments) =>
            {
                comment.Approved = false;
                comment.Rejected = true;
                return MethodResult.RejectSuccess;
            });
        }

        public List<Comment> GetApproved()
        {
            // Approved comments from all posts are merged and ordered newest first.
            return Get().Where(c => c.Approved).OrderByDescending(c => c.Time).ToList();
        }

        /// <summary>Applies a change to the comment with the id and saves its post; NotFound when there is none.</summary>
        private MethodResult Change(string id, Func<Comment, List<Comment>, MethodResult> change)
        {
            // The search stops at the first post holding the id and saves only that post's file.
            foreach (var info in Index())
            {
                var post = Load(info.FileID);
                var comment = post.Comments.Find(c => c.ID == id);
                if (comment != null)
                {
                    var result = change(comment, post.Comments);
                    Save(info.FileID, post);
                    return result;
                }
            }
            return MethodResult.NotFound;
        }

        private static List<PostInfo> Index()
        {
            // This is the same index key the blog component writes.
            return Store.Load<List<PostInfo>>("posts");
        }

        private static Post Load(string fileId)
        {
            return Store.Load<Post>("posts/" + fileId);
        }

        private static void Save(string fileId, Post post)
        {
            Store.Save<Post>("posts/" + fileId, post);
        }
    }
}
