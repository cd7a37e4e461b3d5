/*
 * Renders two partial views for the same content-type GUID. One gets only the GUID as its model.
 * The other gets a VaultItemsRevisionsViewModel built from the injected repository with the fixed
 * key "-1" and that GUID. Both actions run behind the class-level VaultAuthorize and CheckBrowser
 * filters.
 */
using System.Web;
using System.Web.Mvc;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.DxpAppServer.Shell.Classes.Bundles;
using Melnotro.DxpAppServer.Shell.Controllers;
using Melnotro.DxpAppServer.Shell.Filters;
using Melnotro.Sdk.DxpAppServer.Web;
using DxpServerSDK;
using NLog;
using VaultExplorer.Models;
using VaultExplorer.ViewModel;

namespace VaultExplorer.Controllers
{
    [VaultAuthorize]
    [CheckBrowser]
    public class ExplorerLightController : Controller
    {
        private IVaultRepository _vaultRepository;

        /// <summary>
        /// The container supplies the repository, and only the tree-list action uses it.
        /// </summary>
        public ExplorerLightController(IVaultRepository folderRepository)
        {
            _vaultRepository = folderRepository;
        }

        public ActionResult ExplorerLight(string ContentTypeGuid)
        {
            return PartialView("_ExplorerLight", ContentTypeGuid);
        }

        public ActionResult ExplorerLightTreeList(string ContentTypeGuid)
        {
            return PartialView("_ExplorerLightTreeList",
                VaultItemsRevisionsViewModel.Create(_vaultRepository, "-1", ContentTypeGuid));
        }
    }
}
