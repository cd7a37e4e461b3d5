// Stand-in for the maker's application-server shell and its configuration library (Melnotro.DxpAppServer.Shell.*,
// Melnotro.NetConfiguration.Classes): routes, filters, bundles, embedded content, helpers, logging and error handling.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.DxpAppServer.Shell.Classes.Bundles;
using Melnotro.Sdk.DxpAppServer.Web;
using DxpServerSDK;
using NLog;
using NLog.Targets;

namespace Melnotro.NetConfiguration.Classes
{
    /// <summary>The service URLs, from the application's appSettings.</summary>
    public class AppsServerConfigWrapper
    {
        public static readonly AppsServerConfigWrapper Instance = new AppsServerConfigWrapper();

        public string VaultServiceUrl
        {
            get { return WebConfigurationManager.AppSettings["VaultServiceUrl"]; }
        }

        public string TC2ServiceUrl
        {
            get { return WebConfigurationManager.AppSettings["TC2ServiceUrl"]; }
        }

        public string IndetityServiceUrl
        {
            get { return WebConfigurationManager.AppSettings["IndetityServiceUrl"]; }
        }
    }
}

namespace Melnotro.DxpAppServer.Shell.Classes.Bundles
{
    public enum EmbeddedLocation { CoreProject }

    /// <summary>Lets bundles include "~/EmbeddedContent/{file}" from the assemblies' embedded resources.</summary>
    public class EmbeddedContentPathProvider : VirtualPathProvider
    {
        private const string Prefix = "~/EmbeddedContent/";
        private readonly VirtualPathProvider files;

        public EmbeddedContentPathProvider(VirtualPathProvider files)
        {
            this.files = files;
        }

        public static Func<Stream> Find(string file)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + file, StringComparison.OrdinalIgnoreCase));
                if (name != null)
                    return () => assembly.GetManifestResourceStream(name);
            }
            return null;
        }

        private static string Embedded(string virtualPath)
        {
            var path = VirtualPathUtility.ToAppRelative(virtualPath);
            return path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase) ? path.Substring(Prefix.Length) : null;
        }

        public override bool FileExists(string virtualPath)
        {
            var file = Embedded(virtualPath);
            return file != null ? Find(file) != null : files.FileExists(virtualPath);
        }

        public override VirtualFile GetFile(string virtualPath)
        {
            var file = Embedded(virtualPath);
            return file != null ? new EmbeddedFile(virtualPath, Find(file)) : files.GetFile(virtualPath);
        }

        public override bool DirectoryExists(string virtualDir)
        {
            return files.DirectoryExists(virtualDir);
        }

        public override VirtualDirectory GetDirectory(string virtualDir)
        {
            return files.GetDirectory(virtualDir);
        }

        private class EmbeddedFile : VirtualFile
        {
            private readonly Func<Stream> open;

            public EmbeddedFile(string virtualPath, Func<Stream> open) : base(virtualPath)
            {
                this.open = open;
            }

            public override Stream Open()
            {
                return open();
            }
        }
    }
}

namespace Melnotro.DxpAppServer.Shell.Classes
{
    public static class ShellUtils
    {
        public static void RegisterCommonRoutes(RouteCollection routes)
        {
            routes.MapRoute("Login", "Login", new { controller = "Login", action = "Index" }, new[] { "DXPServerSDK.Web" });
        }

        public static string GetLoginUrl()
        {
            return VirtualPathUtility.ToAbsolute("~/Login");
        }

        public static bool CheckIsAdmin()
        {
            var user = IDSUtils.CurrentUser();
            var idsUser = user == null ? null : IdsStore.SessionUser(user.SessionID);
            return idsUser != null && idsUser.IsAdministrator;
        }

        /// <summary>A state colour is stored blue-green-red; the page wants #RRGGBB.</summary>
        public static string GetRevisionStateTrueColor(int color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
        }

        public static void ExceptionHandling(Exception exception)
        {
            var response = HttpContext.Current.Response;
            var httpException = exception as HttpException;
            response.Clear();
            response.StatusCode = httpException != null ? httpException.GetHttpCode() : 500;
            response.ContentType = "text/plain";
            response.Write(exception.Message);
        }
    }

    public static class ExceptionExtensions
    {
        public static string GetExceptionDetails(this Exception exception)
        {
            return exception == null ? string.Empty : exception.ToString();
        }
    }

    public static class NLogHelper
    {
        public static void ConfigurateLogger(string applicationName)
        {
            var config = new NLog.Config.LoggingConfiguration();
            var file = new FileTarget("file") { FileName = Path.Combine(Path.GetTempPath(), applicationName + ".log") };
            config.AddRule(LogLevel.Info, LogLevel.Fatal, file);
            LogManager.Configuration = config;
        }
    }

    /// <summary>Rewrites relative url(...) in a stylesheet so it still resolves from the bundle's path.</summary>
    public class ProperUrlRewrite : IItemTransform
    {
        public string Process(string includedVirtualPath, string input)
        {
            return new CssRewriteUrlTransform().Process(includedVirtualPath, input);
        }
    }
}

namespace Melnotro.DxpAppServer.Shell
{
    public static class FilterConfig
    {
        /// <summary>The shell's common filters: none beyond what each controller declares.</summary>
        public static void RegisterCommonGlobalFilters(GlobalFilterCollection filters)
        {
        }
    }

    public static class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            BundleTable.VirtualPathProvider = new EmbeddedContentPathProvider(HostingEnvironment.VirtualPathProvider);
            bundles.Add(new ScriptBundle("~/jquery").Include("~/Scripts/jquery-{version}.js"));
        }
    }

    public static class BundleConfigOld
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            BundleConfig.RegisterBundles(bundles);
        }
    }
}

namespace Melnotro.DxpAppServer.Shell.Filters
{
    /// <summary>Lets every browser through.</summary>
    public class CheckBrowserAttribute : ActionFilterAttribute
    {
    }
}

namespace Melnotro.DxpAppServer.Shell.Controllers
{
    /// <summary>Serves EmbeddedContent/{file} from the embedded resource whose name ends with the file.</summary>
    public class ResourcesController : Controller
    {
        public ActionResult GetResource(string file, EmbeddedLocation location)
        {
            var open = string.IsNullOrEmpty(file) ? null : EmbeddedContentPathProvider.Find(file);
            if (open == null)
                return HttpNotFound();
            return File(open(), MimeMapping.GetMimeMapping(file));
        }
    }
}
