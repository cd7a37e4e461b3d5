using System.Reflection;
using System.Web;

[assembly: AssemblyTitle("VaultExplorer")]

// Plugins must load in the pre-start phase, while BuildManager still accepts referenced assemblies.
[assembly: PreApplicationStartMethod(typeof(VaultExplorer.App_Start.PluginAreaBootstrapper), "Init")]
