/*
 * View and form models for the MVC pages. UserModel resolves the signed-in user when read rather
 * than when built. ResultModel carries an operation's outcome, and ResultModelWithData copies one
 * and adds a payload. The login and password models rely on data annotations for required fields.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Security.Principal;
using System.Web;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;

namespace LiteBlog.Models
{
    /// <summary>
    /// The signed-in user. Controllers build it before the request's user is known, so without a
    /// principal it reads the current request's user.
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// May be null, in which case Identity falls back to the current request's user.
        /// </summary>
        private readonly IPrincipal _principal;

        public UserModel(IPrincipal principal)
        {
            _principal = principal;
        }

        private IIdentity Identity
        {
            get
            {
                // Evaluated on every read, so a model built early still sees a user set later in
                // the request.
                var principal = _principal ?? (HttpContext.Current != null ? HttpContext.Current.User : null);
                return principal != null ? principal.Identity : null;
            }
        }

        /// <summary>
        /// False when there is no principal or no identity, as outside a request.
        /// </summary>
        public bool Authenticated { get { return Identity != null && Identity.IsAuthenticated; } }

        /// <summary>
        /// Empty rather than null for anonymous users.
        /// </summary>
        public string Name { get { return Authenticated ? Identity.Name : string.Empty; } }
    }

    public class ResultModel
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public List<string> Errors { get; set; }
    }

    public class ResultModelWithData<T> : ResultModel
    {
        /// <summary>
        /// Errors is assigned, not copied, so both models share the same list.
        /// </summary>
        public ResultModelWithData(ResultModel model, T data)
        {
            Result = model.Result;
            Message = model.Message;
            Errors = model.Errors;
            Data = data;
        }

        public T Data { get; set; }
    }

    public class PostModel
    {
        public Post Post { get; set; }
        public Author Author { get; set; }
    }

    public class PostCollectionModel
    {
        public List<Post> PostCollection { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
        public string FilterId { get; set; }
        public string FilterName { get; set; }
        public UrlType UrlType { get; set; }
        public Author Author { get; set; }
    }

    public class TitleModel
    {
        public string Title { get; set; }
        public string Tagline { get; set; }
        public string ImageUrl { get; set; }
        public bool UseImage { get; set; }
        public List<Page> Pages { get; set; }
        public bool IsSite { get; set; }
        public string Site { get; set; }
        public Dictionary<string, Color> Skins { get; set; }
        public Color Skin { get; set; }
    }

    public class LoginModel
    {
        /// <summary>
        /// Required fails on null, empty or whitespace-only strings, which makes ModelState invalid
        /// on binding.
        /// </summary>
        [Required]
        public string Name { get; set; }
        [Required]
        public string Password { get; set; }
    }

    public class ChangePasswordModel
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public string Password { get; set; }
        [Required]
        public string NewPassword { get; set; }
    }

    public class ListOptionModel
    {
        public ListOptionModel(string value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Value { get; set; }
        public string Text { get; set; }
    }
}
