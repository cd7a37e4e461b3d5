using Microsoft.Practices.Unity;
using Unity.Mvc4;
using System.Web.Mvc;
using Melnotro.Sdk.DxpAppServer;
using VaultExplorer.Models;
using System;
using System.Reflection;
using VaultExplorer.App_Start;
using NLog;
using VaultExplorer.IoC;
using Melnotro.NetConfiguration.Classes;

namespace VaultExplorer
{
    public static class Bootstrapper
    {
        /// <summary>
        /// Must run after PluginAreaBootstrapper.Init, because RegisterTypes only sees plugins
        /// loaded by then.
        /// </summary>
        public static void Initialise()
        {
            var container = BuildUnityContainer(); 

            // Once you have defined a container, you need to set it as the container for Unity MVC so that it can resolve your dependencies when
            // constructing your controllers

            // Dependency Resolver' is a concept from the MVC framework
            // http://msdn.microsoft.com/en-us/library/dd381620.aspx
            DependencyResolver.SetResolver(new UnityDependencyResolver(container));
        }

        private static IUnityContainer BuildUnityContainer()
        {
            var container = new UnityContainer();

            // register all the components with the container here
            RegisterTypes(container);
            
            return container;
        }

        /// <summary>
        /// For refering when referencing this types in the view context, use: @Html.GetContainer.Resolve<IVaultRepository>().FolderList()
        /// </summary>
        /// <param name="container"></param>
        public static void RegisterTypes(IUnityContainer container)
        {

            LogManager.GetCurrentClassLogger().Info("VaultExplorer Unity: begin register types");
            // registers one VaultClient instance per HTTP request
            // for What is lifetime manager ?
            // http://msdn.microsoft.com/en-us/library/ff660872.aspx#Lifetime_managers
            container
                .RegisterType<VaultClient>(new HttpContextLifetimeManager<VaultClient>(),
                new InjectionConstructor(new Uri(AppsServerConfigWrapper.Instance.VaultServiceUrl)));

            // No lifetime manager is given, so each resolve creates a new repository.
            container.RegisterType<IVaultRepository, VaultRepository>();
            container.RegisterType<ISearchRepository, SearchRepository>();

            foreach (var plugin in PluginAreaBootstrapper.PluginAssemblies )
            {
                //get VaultExplorerPlugins.AnalysisPlugin.Bootstrapper
                Type t = plugin.GetType(String.Format("{0}.Bootstrapper",plugin.GetName().Name));
                // A plugin registers its own types through a static RegisterTypes on its
                // Bootstrapper, using this same container.
                if(t != null)
                {
                    MethodInfo method = t.GetMethod("RegisterTypes");
                    // Exceptions thrown inside the plugin arrive wrapped in
                    // TargetInvocationException.
                    method.Invoke(null, new object[]{ container } );
                }
                else
                {
                    // The plugin stays loaded and its views stay registered; only its container
                    // registrations are missing.
                    LogManager.GetCurrentClassLogger().Warn(
                        String.Format("Failed to load VaultExplorer plugin {0}", plugin.FullName));
                }
            }
            LogManager.GetCurrentClassLogger().Info("VaultExplorer Unity: end register types");
        }

        /// <summary>
        /// Matches the simple name case-insensitively among assemblies already loaded and never
        /// loads one; returns null when none match.
        /// </summary>
        public static Assembly GetLoadedAssembly(string Name)
        {
            try
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (var assembly in assemblies)
                {
                    if(assembly.GetName().Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                        return assembly;
                }
                return null;
            }
            catch 
            {
                throw;
            }
        }

    }
}
