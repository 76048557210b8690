/*
 * Declares the component contracts the controllers work through. Resolver serves each interface
 * here with a new instance of the class in LiteBlog.Components whose name is the interface's name
 * without its leading I: ITagComp gives TagComp. If no class has that name, the service resolves
 * to null. Contracts over one kind of stored entity extend IComp with a string key and add their
 * own operations. Many operations report their outcome as a MethodResult rather than throwing.
 */
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.Components.Enums;
using WURFL;

namespace LiteBlog.Components.Contracts
{
    public interface IBlogComp : IComp<PostInfo, string>
    {
        List<PostInfo> GetPublished();
        List<PostInfo> GetPostsByCategory(string catId);
        List<PostInfo> GetPostsByTag(string tagId);
        List<PostInfo> GetPostsByMonth(int year, int month);
        bool PostExists(string id, out string id2);
        MethodResult Publish(DraftPost post);
        MethodResult Unpublish(string id, out string newId);
        void PublishScheduled();
        void DeleteAttachments(string id);
    }

    /// <summary>
    /// PostComp keeps each post in the store under "posts/{id}". Its Save also rewrites the draft's
    /// entry in the blog index. DeleteAttachment gives false when the document id is not in the
    /// post's Documents.
    /// </summary>
    public interface IPostComp
    {
        Post Load(string id);
        MethodResult Save(DraftPost post);
        DraftPost EditPublished(string id);
        bool DeleteAttachment(string fileId, string documentId);
    }

    public interface IAuthorComp : IComp<Author, string>
    {
        MethodResult ValidateUser(string name, string password);
        MethodResult ChangePassword(string name, string password, string newPassword);
        MethodResult Unlock(string id);
        MethodResult MakePrimary(string id);
        MethodResult Disable(string id, bool enable);
    }

    public interface ICategoryComp : IComp<Category, string>
    {
    }

    /// <summary>
    /// TagComp rejects a tag whose id or name matches another tag's regardless of case. It refuses
    /// to delete a tag that any entry of the blog index lists.
    /// </summary>
    public interface ITagComp : IComp<Tag, string>
    {
    }

    public interface ICommentComp : IComp<Comment, string>
    {
        MethodResult Approve(string id);
        MethodResult Reject(string id);
        List<Comment> GetApproved();
    }

    /// <summary>
    /// In PageComp, Create and Update keep the stored published flag, so only Publish and Unpublish
    /// change whether a page shows.
    /// </summary>
    public interface IPageComp : IComp<Page, string>
    {
        MethodResult Publish(Page page);
        MethodResult Unpublish(string fileId);
        Page GetPublished(string id);
        List<Page> GetPagesInHeaderMenu();
    }

    public interface IStatComp
    {
        Stat Load();
        void IncrementHits();
        void IncrementFeeds();
        void IncrementPosts(string id);
    }

    public interface IFeedComp
    {
        SyndicationFeed GetFeed();
    }

    public interface IArchiveComp
    {
        List<ArchiveMonth> Get();
        ArchiveMonth Get(int month, int year);
    }

    public interface ISettingsComp
    {
        Settings Load();
        MethodResult Save(Settings settings);
        void Update(SettingType type, string value);
        IWURFLManager GetWurflManager();
    }

    public interface IBackupComp
    {
        string GetRegisterUrl(string redirectUrl, string state);
        void GetAndSaveAccessToken(string redirectUrl, string code);
        MethodResult Backup();
    }

    public interface IDocumentComp
    {
        Document GetNew(string fileName);
        void Remove(string id);
    }

    public interface ISiteMapComp
    {
        bool Generate(SiteMapType type);
    }

    /// <summary>Nothing calls a cache component; BaseController only holds one.</summary>
    public interface ICacheComp
    {
    }
}
