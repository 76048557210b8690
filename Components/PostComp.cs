using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>Whole posts and drafts, each in its file "posts/{id}" with its comments.</summary>
    public class PostComp : IPostComp
    {
        public Post Load(string id)
        {
            return Store.Load<Post>("posts/" + id);
        }

        /// <summary>Writes the draft's file and its entry in the blog index.</summary>
        public MethodResult Save(DraftPost post)
        {
            Store.Save<Post>("posts/" + post.DraftID, post);
            var info = post.AsPostInfo();
            info.FileID = post.DraftID;
            new BlogComp().Update(post.DraftID, info);
            return MethodResult.PostSaved;
        }

        /// <summary>A draft copy of the published post under a new draft id; publishing it replaces the post.</summary>
        public DraftPost EditPublished(string id)
        {
            var post = Copy<DraftPost>(Load(id), id);
            post.DraftID = BlogComp.NewDraftId();
            post.Type = DraftType.Published;
            return post;
        }

        public bool DeleteAttachment(string fileId, string documentId)
        {
            var post = Load(fileId);
            if (!post.Documents.Remove(documentId))
            {
                return false;
            }
            Store.Save("posts/" + fileId, post);
            return true;
        }

        internal static T Copy<T>(Post post, string id) where T : Post, new()
        {
            return new T
            {
                FileID = id, Title = post.Title, Time = post.Time, CatID = post.CatID, Tags = post.Tags, Author = post.Author,
                Body = post.Body, UpdatedTime = post.UpdatedTime, Comments = post.Comments, Documents = post.Documents
            };
        }
    }
}
