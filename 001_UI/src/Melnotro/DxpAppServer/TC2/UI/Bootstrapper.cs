/*
 * Builds a Unity container, lets the VaultExplorer bootstrapper register its types into it, and
 * installs the container as the MVC dependency resolver.
 */
using Microsoft.Practices.Unity;
using System.Web.Mvc;
using Unity.Mvc3;

namespace Melnotro.DxpAppServer.TC2.UI
{
    public static class Bootstrapper
    {
        public static void Initialise()
        {
            var container = BuildUnityContainer();
            DependencyResolver.SetResolver(new UnityDependencyResolver(container));
        }

        private static IUnityContainer BuildUnityContainer()
        {
            var container = new UnityContainer();

            // The only registrations come from VaultExplorer; nothing else is added here.
            VaultExplorer.Bootstrapper.RegisterTypes(container);

            return container;
        }
    }
}
