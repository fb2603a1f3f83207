/*
 * Requests the site root through the shared Site fixture and checks that it answers OK with the
 * start page's Panel2 and Panel3 in the HTML.
 */
using System.Net;
using Xunit;

namespace Web.Tests
{
    [Collection("site")]
    public class StartPageTests
    {
        private readonly Site site;
        public StartPageTests(Site site) { this.site = site; }

        [Fact]
        public void RootLeadsToTheStartPageWithItsPanels()
        {
            var r = site.Get("");
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            var html = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("id=\"Panel2\"", html);
            Assert.Contains("id=\"Panel3\"", html);
        }
    }
}
