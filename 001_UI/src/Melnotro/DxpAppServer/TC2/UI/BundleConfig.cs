/*
 * Registers this UI's script and style bundles on top of the shared Shell bundles. It adds one
 * script bundle of jQuery plugins plus a custom wrapper, and one combined stylesheet bundle. It
 * also adds a script bundle and a style bundle that each serve a single embedded VaultExplorer
 * file.
 */
using Melnotro.DxpAppServer.Shell.Classes;
using System.Web.Optimization;

namespace Melnotro.DxpAppServer.TC2.UI
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            Melnotro.DxpAppServer.Shell.BundleConfig.RegisterBundles(bundles);

            // The {version} token lets the bundler match the jquery-ui file whatever version
            // number its file name carries.
            bundles.Add(new ScriptBundle("~/js").Include(
                        "~/Scripts/jquery.validate.js",
                        "~/Scripts/jquery.validate.unobtrusive.js",
                        "~/Scripts/jquery.unobtrusive-ajax.js",
                        "~/Scripts/jquery-ui-{version}.js",
                        "~/Scripts/Custom/jquery-tokeninput-master/src/jquery.tokeninput.js",
                        "~/Scripts/Custom/jackmoore-colorbox/jquery.colorbox-min.js",
                        "~/Scripts/Custom/mainWrapper.js"));

            var cssBundle = new StyleBundle("~/css");
            // ProperUrlRewrite is applied to the first two stylesheets only; token-input.css is
            // included without any transform.
            cssBundle.Include("~/Content/Site.css", new ProperUrlRewrite());
            cssBundle.Include("~/Scripts/Custom/jackmoore-colorbox/colorbox.css", new ProperUrlRewrite());
            cssBundle.Include("~/Scripts/Custom/jquery-tokeninput-master/styles/token-input.css");
            bundles.Add(cssBundle);

            // VaultExplorerControl InlineScriptPlace
            bundles.Add(new ScriptBundle("~/EmbeddedContent/js")
                        .Include("~/EmbeddedContent/Scripts.Custom.VaultExplorer.js"));
            // VaultExplorerControl InlineStylePlace
            bundles.Add(new StyleBundle("~/EmbeddedContent/css")
                        .Include("~/EmbeddedContent/Content.VaultExplorerContent.VaultExplorer.css"));
        }
    }
}
