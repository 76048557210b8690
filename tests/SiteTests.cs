using System.Net;
using Xunit;

namespace LiteBlog.Tests
{
    public class SiteTests
    {
        [Fact]
        public void UnknownActionShowsPageNotFoundInTheSiteLayout()
        {
            var page = new Site().Get("Home/NoSuchAction");
            Assert.Contains("Page not found", page);
            Assert.Contains("<html", page);
        }

        [Fact]
        public void AdminScreenSendsAStrangerToSignIn()
        {
            var site = new Site();
            site.Get("Post/Manage");
            Assert.Equal(HttpStatusCode.Found, site.Response.StatusCode);
            Assert.StartsWith("/Admin", site.Response.Headers.Location.OriginalString);
        }
    }
}
