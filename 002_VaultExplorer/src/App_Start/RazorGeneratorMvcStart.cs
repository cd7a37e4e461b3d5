/*
 * Puts the application's precompiled Razor views first among view engines and in start-page
 * lookups.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using RazorGenerator.Mvc;

namespace VaultExplorer.App_Start
{
    public static class RazorGeneratorMvcStart 
    {
        public static void Start()
        {
            // Needs a current request; physical views win only for local requests with newer
            // files.
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                UsePhysicalViewsIfNewer = HttpContext.Current.Request.IsLocal
            };

            ViewEngines.Engines.Insert(0, engine);

            // StartPage lookups are done by WebPages. 
            VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
