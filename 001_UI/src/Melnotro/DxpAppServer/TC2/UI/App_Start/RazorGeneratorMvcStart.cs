using RazorGenerator.Mvc;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;

namespace Melnotro.DxpAppServer.TC2.UI.App_Start
{
    /// <summary>
    ///    Provides the instantiation of the RazorGenerator Mvc.
    /// </summary>
    public static class RazorGeneratorMvcStart
    {
        /// <summary>
        ///    Start the PrecompiledMvcEngine and register.
        /// </summary>
        public static void Start()
        {
            // Views are looked up in the assembly holding this class, so they must be compiled
            // into it.
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                // Physical views are preferred when newer only for local requests.
                UsePhysicalViewsIfNewer = HttpContext.Current.Request.IsLocal
            };

            // Insert the PrecompiledMvcEngine first so it is consulted before the other engines.
            ViewEngines.Engines.Insert(0, engine);

            // Register this PrecompiledMvcEngine with the VirtualPathFactoryManager.
            VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
