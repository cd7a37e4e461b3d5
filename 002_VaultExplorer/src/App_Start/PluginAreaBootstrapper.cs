/*
 * Finds plugin assemblies in a VaultExplorerPlugins folder and wires them into MVC. Init hooks an
 * assembly resolver, then loads each top-level DLL. A DLL counts as a plugin only when
 * GetPluginInterface finds a class implementing IAspectPlugin. Each plugin goes into the static
 * PluginAssemblies list and into PluginDictionary, keyed by simple name. It also gets its own
 * precompiled view engine and joins the build references. Init must run before PluginNames or the
 * Unity registration read these collections.
 */
using System;
using System.Collections.Generic;
using VaultExplorer.Interfaces;
using System.IO;
using RazorGenerator.Mvc;
using System.Web.Mvc;
using System.Web.WebPages;
using System.Web.Compilation;
using System.Linq;
using System.Reflection;

namespace VaultExplorer.App_Start
{
    /// <summary>
    /// Searches the Plugins folder for plugins
    /// </summary>
    public class PluginAreaBootstrapper
    {
        /// <summary>
        /// Plugin assemblies, stored so we can get resources later
        /// </summary>

        public static readonly List<Assembly> PluginAssemblies = new List<Assembly>();

        /// <summary>
        /// Holds instances of IAspectPlugin
        /// </summary>
        public static Dictionary<string, IAspectPlugin> PluginDictionary = new Dictionary<string, IAspectPlugin>();

        private static readonly DirectoryInfo PluginFolderInfo;

        static PluginAreaBootstrapper()
        {
            // The folder sits one level above the base directory, e.g. base C:\Site\Web\ gives
            // C:\Site\Bin\VaultExplorerPlugins.
            PluginFolderInfo = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Bin",  "VaultExplorerPlugins"));
        }

        public static List<string> PluginNames()
        {
            return PluginAssemblies.Select(pluginAssembly => pluginAssembly.GetName().Name).ToList();
        }

        /// <summary>
        /// Starts the bootstrapping process
        /// </summary>
        public static void Init()
        {
            // Hooked before loading so dependency requests raised during plugin loads can be
            // answered from assemblies already in the domain.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
            LoadPlugins(PluginFolderInfo);
        }

        private static void LoadPlugins(DirectoryInfo sourceFolder)
        {
            // A missing folder is not an error; both collections simply stay empty.
            if (!sourceFolder.Exists)
                return;

            foreach (FileInfo assemblyFile in sourceFolder.GetFiles("*.dll", SearchOption.TopDirectoryOnly))
            {
                var plugin = Assembly.Load(AssemblyName.GetAssemblyName(assemblyFile.FullName));
                var wrapper = GetPluginInterface(plugin);
                if (wrapper != null)
                {
                    PluginAssemblies.Add(plugin);
                    // A second plugin with the same simple name makes Add throw, after its
                    // assembly was already appended to PluginAssemblies.
                    PluginDictionary.Add(plugin.GetName().Name, wrapper);
                    // Appended after existing engines, so those are searched first; a physical
                    // view file replaces the compiled one when it is newer.
                    var engine = new PrecompiledMvcEngine(plugin) { UsePhysicalViewsIfNewer = true, PreemptPhysicalFiles = false };
                    ViewEngines.Engines.Add(engine);
                    VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
                    BuildManager.AddReferencedAssembly(plugin);
                }
            }
        }

        /// <summary>
        /// Method for understanding plugins that are designed to work ONLY on IIS (no desktop support),
        /// need trust level = full server. This mode is not desired
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destinationFolder"></param>
        private static void LoadPluginsFullTrustMode(DirectoryInfo sourceFolder, string destinationFolder)
        {
            foreach (FileInfo assemblyFile in sourceFolder.GetFiles("*.dll", SearchOption.TopDirectoryOnly))
            {
                var destinationFilePath = Path.Combine(destinationFolder, assemblyFile.Name);
                File.Copy(assemblyFile.FullName, destinationFilePath, true);

                var plugin = Assembly.Load(AssemblyName.GetAssemblyName(destinationFilePath));
                var wrapper = GetPluginInterface(plugin);
                if (wrapper != null)
                {
                    PluginAssemblies.Add(plugin);
                    PluginDictionary.Add(plugin.GetName().Name, wrapper);
                    var engine = new PrecompiledMvcEngine(plugin) { UsePhysicalViewsIfNewer = true, PreemptPhysicalFiles = false };
                    ViewEngines.Engines.Add(engine);
                    VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
                    BuildManager.AddReferencedAssembly(plugin);
                }
            }
        }

        /// <summary>
        /// Returns a loaded assembly whose full or simple name equals the requested name, so a
        /// request for Foo matches loaded Foo, but Foo version 2.0 misses a loaded Foo 1.0; null
        /// lets the load fail.
        /// </summary>
        static Assembly AssemblyResolve(object sender, ResolveEventArgs resolveArgs)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.FullName == resolveArgs.Name || assembly.GetName().Name == resolveArgs.Name)
                    return assembly;
            }
            return null;
        }

        // search inside all classes in the assembly for this interface
        public static IAspectPlugin GetPluginInterface(Assembly assembly)
        {
            var types = from t in assembly.GetTypes() 
                        where t.IsClass && t.GetInterface("IAspectPlugin") != null && t.Name != "AspectPluginWrapper"
                        select t;

            if (!types.Any())
                return null;

            // Only the first matching class is wrapped, even if the assembly has several.
            var type = types.First();

            if (type != null)
            {
                var wrp = new AspectPluginWrapper
                {
                    Instance = assembly.CreateInstance(type.FullName)
                };
                return wrp;
            }
            return null;
        }
    }   
}
