using System;
using System.Net;
using Xunit;

namespace LiteBlog.Tests
{
    /// <summary>Sign-in, password, the admin layout and the authors screen, over HTTP.</summary>
    public class AdminScreenTests
    {
        public static string NewId()
        {
            // Short and unique, e.g. "t3f9a0c12", so tests can share the site's data without
            // clashing.
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static Site Admin()
        {
            var site = new Site();
            site.SignIn();
            return site;
        }

        [Fact]
        public void SignInAndSignOut()
        {
            var site = new Site();
            Assert.Contains("action=\"/Admin/Login\"", site.Get("Admin"));
            Assert.Contains("Login failed", site.Post("Admin/Login", "Name", "admin", "Password", "wrong"));
            Assert.Contains("The Password field is required.", site.Post("Admin/Login", "Name", "admin", "Password", ""));
            Assert.Contains("User logged in successfully", site.Post("Admin/Login", "Name", "admin", "Password", "admin"));
            // Once signed in, the admin screen answers 200. After signing out, the same request is
            // redirected (302 Found).
            site.Get("Author/Manage");
            Assert.Equal(HttpStatusCode.OK, site.Response.StatusCode);
            site.Get("Admin/Logout");
            site.Get("Author/Manage");
            Assert.Equal(HttpStatusCode.Found, site.Response.StatusCode);
        }

        [Fact]
        public void ChangePasswordNeedsTheCurrentOneAndTheNewOneSignsIn()
        {
            var id = NewId();
            // A new author's first password is their ID, as the sign-in below relies on.
            Admin().Post("Author/Create", "ID", id, "Name", id, "Email", id + "@blog.example", "Enabled", "true");
            var site = new Site();
            site.Post("Admin/Login", "Name", id, "Password", id);
            Assert.Contains("name=\"Name\" value=\"" + id + "\"", site.Get("Admin/ChangePassword"));
            // A wrong current password is refused and the password is left unchanged.
            Assert.Contains("Login failed", site.Post("Admin/ChangePassword", "Name", id, "Password", "wrong", "NewPassword", "x"));
            Assert.Contains("Password changed", site.Post("Admin/ChangePassword", "Name", id, "Password", id, "NewPassword", "new"));
            // After the change the old password no longer signs in, from a fresh session.
            Assert.Contains("Login failed", new Site().Post("Admin/Login", "Name", id, "Password", id));
            Assert.Contains("logged in successfully", new Site().Post("Admin/Login", "Name", id, "Password", "new"));
        }

        [Fact]
        public void AdminLayoutShowsTheUserAndTheMenu()
        {
            var page = Admin().Get("Author/Manage");
            Assert.Contains("Signed in as admin", page);
            foreach (var link in new[] { "Post/Manage", "Page/Manage", "Category/Manage", "Tag/Manage", "Author/Manage", "Comment/Manage", "Settings/Update", "Admin/ChangePassword", "Admin/Logout" })
            {
                Assert.Contains("href=\"/" + link + "\"", page);
            }
        }

        [Fact]
        public void AuthorsAreManagedAndThePrimaryIsKept()
        {
            var site = Admin();
            var id = NewId();
            Assert.Contains("Author created", site.Post("Author/Create", "ID", id, "Name", id, "Email", id + "@blog.example", "Enabled", "true"));
            Assert.Contains("Username already exists", site.Post("Author/Create", "ID", id, "Name", id, "Email", "other@blog.example"));
            Assert.Contains("Author updated", site.Post("Author/Update", "olid", id, "ID", id, "Name", "Renamed", "Email", id + "@blog.example"));
            Assert.Contains("value=\"Renamed\"", site.Get("Author/Manage"));
            // Following these as plain links must change nothing: the author can still sign in
            // afterwards.
            foreach (var action in new[] { "Disable", "MakePrimary" })
            {
                site.Get("Author/" + action + "/" + id);
            }
            Assert.Contains("logged in successfully", new Site().Post("Admin/Login", "Name", id, "Password", id));
            Assert.Contains("disabled successfully", site.PostWithToken("Author/Disable/" + id));
            Assert.Contains("enabled successfully", site.PostWithToken("Author/Disable/" + id + "?enable=true"));
            Assert.Contains("unlocked successfully", site.PostWithToken("Author/Unlock/" + id));
            // The primary author can be neither deleted nor disabled.
            Assert.Contains("admin is primary author", site.PostWithToken("Author/Delete/admin"));
            Assert.Contains("admin is primary author", site.PostWithToken("Author/Disable/admin"));
            Assert.Contains("Password set to primary", site.PostWithToken("Author/MakePrimary/" + id));
            // Once primary, the new author is protected the same way.
            Assert.Contains(id + " is primary author", site.PostWithToken("Author/Delete/" + id));
            // Handing primary back to admin frees the author for deletion and leaves admin primary
            // for the other tests.
            site.PostWithToken("Author/MakePrimary/admin");
            Assert.Contains("deleted successfully", site.PostWithToken("Author/Delete/" + id));
        }
    }
}
