/*
 * Caches per-user data in session state under fixed keys: the folder list, fetched from the
 * repository on first use, and a lazily created dictionary of revision view models. Both getters
 * need a current request with session enabled.
 */
using Melnotro.Sdk.DxpAppServer;
using System.Web;
using System.Collections.Generic;
using VaultExplorer.ViewModel;
using VaultExplorer.Models;

namespace VaultExplorer.Classes
{
    public static class SessionManager
    {
        private const string FolderListName = "VaultExplorer_VaultFolderList";
        private const string ItemRevisionViewModelListName = "VaultExplorer_VaultItemsRevisionsViewModelList";

        public static VaultFolderList GetVaultFolderList(IVaultRepository vaultRepository)
        {
            // Later calls return the cached list and ignore the repository until
            // ClearVaultFolderList removes it.
            if (HttpContext.Current.Session[FolderListName] == null)
                HttpContext.Current.Session[FolderListName] = vaultRepository.FolderList(string.Empty);


            return (VaultFolderList)HttpContext.Current.Session[FolderListName];
        }
        public static void ClearVaultFolderList()
        {
            HttpContext.Current.Session.Remove(FolderListName);
        }

        public static Dictionary<string, IEnumerable<VaultItemsRevisionsViewModel>> GetItemRevisionsViewModelList()
        {
            if (HttpContext.Current.Session[ItemRevisionViewModelListName] == null)
                HttpContext.Current.Session[ItemRevisionViewModelListName] = new Dictionary<string, IEnumerable<VaultItemsRevisionsViewModel>>();

            // The stored dictionary itself is returned, so callers' additions stay in the session
            // entry.
            var result = (Dictionary<string, IEnumerable<VaultItemsRevisionsViewModel>>)
                HttpContext.Current.Session[ItemRevisionViewModelListName];

            return result;
        }
    }
}
