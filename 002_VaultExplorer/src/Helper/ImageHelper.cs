using System.Web.Mvc;

namespace VaultExplorer.Helper
{
    public static class ImageHelper
    {
        /// <summary>
        /// Item icons are embedded resources named by content type GUID.
        /// </summary>
        public static string ItemImage(this UrlHelper url, string contentTypeGuid)
        {
            return url.Content("~/EmbeddedContent/Content.VaultExplorerContent.Images.Items." + contentTypeGuid + ".png");
        }
    }
}
