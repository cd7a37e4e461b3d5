/*
 * Supplies a plugin pane for the explorer. ExamplePlugin gives the pane's visible name and the one
 * content type it applies to. Bootstrapper registers ExampleContent with the Unity container.
 * ExampleView renders the pane on each request: it resolves IExampleContent and writes the
 * description of the revision whose guid the view bag carries. ExampleContent looks that revision
 * up through the injected repository and returns a fixed text when the revision is not found.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.WebPages;
using Microsoft.Practices.Unity;
using VaultExplorer.Interfaces;
using VaultExplorer.Models;

namespace VaultExplorerPlugins.ExamplePlugin
{
    /// <summary>A plugin pane for bills of materials.</summary>
    public class ExamplePlugin : IAspectPlugin
    {
        public string PluginVisibleName
        {
            get { return "Example pane"; }
        }

        public List<string> ContentTypes
        {
            // A new list is built on every read, so a caller that changes it cannot alter the
            // plugin's content types; the tests expect the pane for revisions of this type and not
            // for others.
            get { return new List<string> { "777CFFF9-196A-4223-8E9D-5ADC4DAEDD79" }; }
        }
    }

    public interface IExampleContent
    {
        string Describe(string revisionGuid);
    }

    public class ExampleContent : IExampleContent
    {
        private readonly IVaultRepository vaultRepository;

        public ExampleContent(IVaultRepository vaultRepository)
        {
            this.vaultRepository = vaultRepository;
        }

        public string Describe(string revisionGuid)
        {
            var revision = vaultRepository.GetItemRevisionByGuid(revisionGuid);
            return revision == null ? "No revision" : "Example pane of " + revision.HRID;
        }
    }

    public static class Bootstrapper
    {
        public static void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<IExampleContent, ExampleContent>();
        }
    }

    /// <summary>The pane's content, compiled as a view at the path VaultExplorer's _PluginCP renders.</summary>
    [PageVirtualPath("~/Views/Plugins/VaultExplorerPlugins.ExamplePlugin.cshtml")]
    public class ExampleView : WebViewPage<dynamic>
    {
        public override void Execute()
        {
            // Resolved through MVC's resolver on each render; when this comes back null, the view
            // writes a fixed notice instead of calling Describe.
            var content = DependencyResolver.Current.GetService<IExampleContent>();
            WriteLiteral("<div class=\"example-plugin\">");
            // The cast makes the dynamic view-bag value bind to Describe(string); Write
            // HTML-encodes the returned text.
            Write(content == null ? "Not registered" : content.Describe((string)ViewBag.RevisionGuid));
            WriteLiteral("</div>");
        }
    }
}
