/*
 * Builds the per-request state the applications read, so repository code can run outside a web
 * request. In puts a new HttpContext into HttpContext.Current, with an in-process session and an
 * IDSPrincipal for the named user. Repository calls In before making a VaultRepository. Each call
 * replaces the context, so the last user signed in is the one seen.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using DxpServerSDK;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.Web;
using VaultExplorer.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>An HTTP context with a session and a signed-in user, as the applications have per request.</summary>
    public static class Signed
    {
        public static void In(string userName = "admin")
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // The user is looked up with the name as both arguments, and the session opened for
            // that user goes into the principal.
            var sessionId = IdsStore.OpenSession(IdsStore.Find(userName, userName));
            context.User = new IDSPrincipal(new GenericPrincipal(new GenericIdentity(userName, "Forms"), new string[0]), sessionId);
            HttpContext.Current = context;
        }

        public static VaultRepository Repository()
        {
            In();
            return new VaultRepository(new VaultClient(new Uri("http://127.0.0.1:8082/vault/")));
        }
    }
}
