/*
 * Registers the shell's shared bundles, then this app's script bundle at ~/js and style bundle at
 * ~/css, each listing files in include order.
 */
using System.Web.Optimization;
using Melnotro.DxpAppServer.Shell.Classes;

namespace VaultExplorer
{
    public class BundleConfig
    {
        // For more information on Bundling, visit http://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
            Melnotro.DxpAppServer.Shell.BundleConfigOld.RegisterBundles(bundles);

            bundles.Add(new ScriptBundle("~/js").Include(
                        // JQUERY
                        "~/Scripts/jquery.validate.js",
                        "~/Scripts/jquery.validate.unobtrusive.js",
                        "~/Scripts/jquery.unobtrusive-ajax.js",

                        // Other plugins
                        "~/Scripts/Custom/jquery-tokeninput-master/src/jquery.tokeninput.js",
                        "~/Scripts/Custom/jackmoore-colorbox/jquery.colorbox-min.js",

                        // Custom VaultExplorer Scripts
                        "~/Scripts/Custom/VaultExplorer.js"));

           // Bundled CSS is served from ~/css, so relative url() paths inside an included
           // stylesheet resolve against the site root rather than its own folder.
           var cssBundle = new StyleBundle("~/css");
           cssBundle.Include("~/Content/Site.css");
           // Only the colorbox stylesheet gets the ProperUrlRewrite transform; the others are
           // included unchanged.
           cssBundle.Include("~/Scripts/Custom/jackmoore-colorbox/colorbox.css", new ProperUrlRewrite());
           cssBundle.Include("~/Scripts/Custom/jquery-tokeninput-master/styles/token-input.css");
           cssBundle.Include("~/Content/VaultExplorerContent/VaultExplorer.css");
           bundles.Add(cssBundle);
        }
    }
}
