// Stand-in for RazorGenerator.Mvc (not served by any registry): a view engine and WebPages virtual path
// factory over the view classes compiled into an assembly (classes carrying PageVirtualPathAttribute).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.WebPages;

namespace RazorGenerator.Mvc
{
    public class PrecompiledMvcEngine : VirtualPathProviderViewEngine, IVirtualPathFactory
    {
        private readonly Dictionary<string, Type> mappings;

        public PrecompiledMvcEngine(Assembly assembly)
        {
            mappings = assembly.GetTypes()
                .Select(t => new { Type = t, Attribute = t.GetCustomAttribute<PageVirtualPathAttribute>() })
                .Where(m => m.Attribute != null)
                .ToDictionary(m => m.Attribute.VirtualPath, m => m.Type, StringComparer.OrdinalIgnoreCase);
            ViewLocationFormats = PartialViewLocationFormats = new[] { "~/Views/{1}/{0}.cshtml", "~/Views/Shared/{0}.cshtml" };
        }

        public bool UsePhysicalViewsIfNewer { get; set; }

        public bool PreemptPhysicalFiles { get; set; }

        /// <summary>A physical file wins when it exists and is allowed to (not preempted, or newer when that is asked).</summary>
        private bool PhysicalWins(string virtualPath)
        {
            if (!base.FileExists(null, virtualPath))
                return false;
            if (!PreemptPhysicalFiles)
                return true;
            if (!UsePhysicalViewsIfNewer)
                return false;
            var physical = System.Web.Hosting.HostingEnvironment.MapPath(virtualPath);
            var type = mappings[virtualPath];
            return physical != null && File.GetLastWriteTimeUtc(physical) > File.GetLastWriteTimeUtc(type.Assembly.Location);
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            return Exists(virtualPath);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            return new PrecompiledView(mappings[partialPath], partialPath);
        }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            // The master path is dropped here, so a layout named by the controller is never
            // applied; RazorGenerator's engine hands it to the view as the page's layout.
            return new PrecompiledView(mappings[viewPath], viewPath);
        }

        public bool Exists(string virtualPath)
        {
            return mappings.ContainsKey(virtualPath) && !PhysicalWins(virtualPath);
        }

        public object CreateInstance(string virtualPath)
        {
            return Activator.CreateInstance(mappings[virtualPath]);
        }

        private class PrecompiledView : IView
        {
            private readonly Type type;
            private readonly string virtualPath;

            public PrecompiledView(Type type, string virtualPath)
            {
                this.type = type;
                this.virtualPath = virtualPath;
            }

            public void Render(ViewContext viewContext, TextWriter writer)
            {
                var page = (WebViewPage)Activator.CreateInstance(type);
                page.VirtualPath = virtualPath;
                page.ViewContext = viewContext;
                page.ViewData = viewContext.ViewData;
                page.InitHelpers();
                // The start page is null, so _ViewStart files never run, even for full views;
                // RazorGenerator's view runs them for full views and skips them only for partial
                // views.
                page.ExecutePageHierarchy(new WebPageContext(viewContext.HttpContext, null, viewContext.ViewData.Model), writer, null);
            }
        }
    }
}
