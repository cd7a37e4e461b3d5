/*
 * Checks two things against the running program shared by the VaultExplorer collection: which
 * plugins the pane offers for a revision, and what the example plugin renders. Also checks that
 * the plugin-interface lookup returns null for an assembly with no plugin class.
 */
using VaultExplorer.App_Start;
using Xunit;

namespace Tests
{
    [Collection("VaultExplorer")]
    public class PluginTests
    {
        private readonly VaultExplorerProgram program;

        public PluginTests(VaultExplorerProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void PluginPaneListsThePluginForItsContentTypeAndShowsItsRegisteredContent()
        {
            // Revision ...011 is Bom1Rev1 and has the example plugin's content type, so the pane
            // lists the plugin by its full type name. Document revision ...042 gets a pane that
            // names the revision but not the plugin.
            var pane = program.Get("/Explorer/PluginsPane?RevisionGUID=B0000000-0000-4000-8000-000000000011");
            Assert.Contains("data-plugin=\"VaultExplorerPlugins.ExamplePlugin\"", pane);
            Assert.Contains(">Example pane</a>", pane);
            var document = program.Get("/Explorer/PluginsPane?RevisionGUID=B0000000-0000-4000-8000-000000000042");
            Assert.Contains("DOC-001-2", document);
            Assert.DoesNotContain("Example pane", document);
            // The Plugin action renders the view registered for the named plugin; its text comes
            // from ExampleContent through Unity.
            Assert.Contains("Example pane of BOM-001-1", program.Get("/Explorer/Plugin?revisionGuid=B0000000-0000-4000-8000-000000000011&pluginName=VaultExplorerPlugins.ExamplePlugin"));
        }

        [Fact]
        public void AnAssemblyWithoutAnAspectPluginClassIsSkipped()
        {
            // VaultStore's assembly is used as one with no class implementing the plugin
            // interface.
            Assert.Null(PluginAreaBootstrapper.GetPluginInterface(typeof(Melnotro.Sdk.DxpAppServer.VaultStore).Assembly));
        }
    }
}
