/*
 * Drives the two web applications through HTTP clients from their collection fixtures, signing in
 * through the login form and reading redirects from the Location header. The explorer tests check
 * that logging out sends pages back to the login page. They also check that a request made with
 * the cookies of an ended session signs that client out. The TC2 test checks the same split
 * between a signed-in and a not signed-in client.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the VaultExplorer collection share one VaultExplorerProgram, which the constructor
    /// receives.
    /// </summary>
    [Collection("VaultExplorer")]
    public class SignInTests
    {
        private readonly VaultExplorerProgram program;

        public SignInTests(VaultExplorerProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void SignedInUserSeesTheExplorerAndLogOutSendsPagesBackToLogin()
        {
            var cookies = new CookieContainer();
            var client = program.NewClient(cookies);
            Program.Post(client, "/Login", "UserName", "jane", "Password", "jane", "ReturnUrl", "/");
            Assert.Contains("VaultExplorerCommon", client.GetStringAsync("/Explorer/Index").Result);

            var logout = client.GetAsync("/Account/LogOut").Result;
            // Logging out answers with a redirect to /Login, and afterwards the same cookies no
            // longer reach the explorer.
            Assert.Equal("/Login", logout.Headers.Location.OriginalString);
            var page = client.GetAsync("/Explorer/Index").Result;
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            Assert.StartsWith("/Login", page.Headers.Location.OriginalString);
        }

        [Fact]
        public void AnErrorWithAnEndedSessionSignsOut()
        {
            var cookies = new CookieContainer();
            var client = program.NewClient(cookies);
            Program.Post(client, "/Login", "UserName", "jane", "Password", "jane", "ReturnUrl", "/");
            var copy = new CookieContainer();
            // The cookies are copied as plain name and value before logging out, so the second
            // client keeps them after the first client ends the session.
            foreach (Cookie cookie in cookies.GetCookies(client.BaseAddress))
                copy.Add(client.BaseAddress, new Cookie(cookie.Name, cookie.Value));
            Assert.Equal(2, copy.GetCookies(client.BaseAddress).Count);
            var stale = program.NewClient(copy);
            client.GetAsync("/Account/LogOut").Wait();

            // An unknown controller fails; with the ended session the answer redirects to the root
            // and leaves only the ASP.NET session cookie in the copy.
            var answer = stale.GetAsync("/NoSuchController/Index").Result;
            Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
            Assert.Equal("/", answer.Headers.Location.OriginalString);
            Assert.Equal("ASP.NET_SessionId", copy.GetCookies(client.BaseAddress).Cast<Cookie>().Single().Name);
        }
    }

    [Collection("TC2")]
    public class Tc2SignInTests
    {
        private readonly Tc2Program program;

        public Tc2SignInTests(Tc2Program program)
        {
            this.program = program;
        }

        [Fact]
        public void SignedInUserSeesTheConfigurationsPageAndSignedOutIsSentToLogin()
        {
            // program.Get yields the configurations page, while a client that never signed in is
            // redirected to /Login.
            Assert.Contains("id=\"configurations\"", program.Get("/"));
            var page = program.NewClient().GetAsync("/Home/Index").Result;
            Assert.StartsWith("/Login", page.Headers.Location.OriginalString);
        }
    }
}
