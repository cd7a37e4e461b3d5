/*
 * The ASP.NET MVC application class. At start it registers areas, the shared global filters,
 * routes and bundles, and replaces the default model binder with DevExpressEditorsBinder. It then
 * runs Bootstrapper.Initialise and RazorGeneratorMvcStart.Start, configures NLog and sets the
 * identity service URL. After authentication on each request, a forms-authenticated user is
 * replaced by an IDSPrincipal built from the ticket data, which is what VaultRepository's
 * constructor checks before logging in. An unhandled error either signs out a user whose session
 * no longer validates or is logged and passed to the shell's exception handling.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using System.Web.Security;
using Melnotro.DxpAppServer.Shell;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.DxpAppServer.Shell.Classes.Bundles;
using Melnotro.DxpAppServer.Shell.Controllers;
using Melnotro.NetConfiguration.Classes;
using Melnotro.Sdk.DxpAppServer.Web;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.Mvc;
using DxpServerSDK.Web;
using DXPServerSDK.Web;
using NLog;

namespace VaultExplorer
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            FilterConfig.RegisterCommonGlobalFilters(filters);
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd and .ashx handlers skip MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("{resource}.ashx/{*pathInfo}");

            // The shared routes are registered before the two below, and MVC tries routes in
            // registration order, so they take any URL that they and Default both match.
            ShellUtils.RegisterCommonRoutes(routes);

            // EmbeddedContent/{file} goes to the shell's Resources controller and its GetResource
            // action, limited to the shell controllers namespace. The icon paths built in
            // SearchViewModel point at this route.
            routes.MapRoute("EmbeddedContent", "EmbeddedContent/{file}", new
            {
                controller = "Resources", action = "GetResource", file = UrlParameter.Optional,
                location = EmbeddedLocation.CoreProject
            }, new[] { "Melnotro.DxpAppServer.Shell.Controllers" });

            // Default sends the site root to Explorer/Index and looks for controllers only in this
            // application's namespace.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Explorer", action = "Index", id = UrlParameter.Optional }, // Parameter defaults
                new[] { "VaultExplorer.Controllers" }
            );
        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
            BundleConfig.RegisterBundles(BundleTable.Bundles);

            // Bundles are served combined and minified whatever the debug setting is.
            BundleTable.EnableOptimizations = true;
            
            ModelBinders.Binders.DefaultBinder = new DevExpressEditorsBinder();

            Bootstrapper.Initialise();
            App_Start.RazorGeneratorMvcStart.Start();
            NLogHelper.ConfigurateLogger("VaultExplorer");
            NLog.LogManager.GetCurrentClassLogger().Info("Application started");

            IDSMembershipSettings.IDSServiceUrl = AppsServerConfigWrapper.Instance.IndetityServiceUrl;
        }

        protected void Application_AcquireRequestState(object sender, EventArgs e)
        {
            // Runs on every request and asks Internet Explorer for its newest rendering mode.
            ASPxWebControl.SetIECompatibilityModeEdge();
        }

        protected void Application_PostAuthenticateRequest(object sender, EventArgs e)
        {
            IPrincipal currentUser = HttpContext.Current.User;

            // Only authenticated forms identities are wrapped; any other identity is left
            // unchanged. The ticket's UserData string goes into the IDSPrincipal.
            if (currentUser != null && currentUser.Identity.IsAuthenticated)
            {
                var identity = currentUser.Identity as FormsIdentity;
                if (identity == null)
                    return;

                var principal = new IDSPrincipal(currentUser, identity.Ticket.UserData);
                HttpContext.Current.User = principal;
            }
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // When the current user's session no longer validates, the error is discarded, the
            // forms cookie is removed and the browser is sent to the site root instead of an error
            // page.
            if (IDSUtils.CurrentUser() != null && !IDSUtils.CurrentProvider().ValidateSession(IDSUtils.CurrentUser().SessionID))
            {
                FormsAuthentication.SignOut();
                Server.ClearError();
                Response.Redirect("~/");
                return;
            }

            // Interpret last error.
            Exception lastError = Server.GetLastError();
            // Any other error is logged with its details, then cleared and passed to
            // ShellUtils.ExceptionHandling for the redirect.
            NLog.LogManager.GetCurrentClassLogger().Error(lastError.GetExceptionDetails());

            // Dispose error.
            if (Context.ApplicationInstance != null)
            {
                // Clears the previous error.
                Server.ClearError();

                // Redirect to error page.
                ShellUtils.ExceptionHandling(lastError);
            }
        }

        protected void Application_End(object sender, EventArgs e)
        {
            NLog.LogManager.GetCurrentClassLogger().Info("Application Stoped");
        }
    }
}
