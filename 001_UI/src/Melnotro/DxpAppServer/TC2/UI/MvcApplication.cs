using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;

namespace Melnotro.DxpAppServer.TC2.UI
{
    /// <summary>
    /// VaultExplorer's start with the TC2 UI's own routes, bundles and container; the sign-in and
    /// error handling are VaultExplorer's.
    /// </summary>
    public class MvcApplication : VaultExplorer.MvcApplication
    {
        protected new void Application_Start()
        {
            base.Application_Start();

            // Home/Index is the default; VaultExplorer's controllers are found by the namespace fallback.
            RouteTable.Routes.Remove(RouteTable.Routes["Default"]);
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                new[] { "Melnotro.DxpAppServer.TC2.UI.Controllers" });

            BundleConfig.RegisterBundles(BundleTable.Bundles);
            Bootstrapper.Initialise();
            App_Start.RazorGeneratorMvcStart.Start();
        }
    }
}
