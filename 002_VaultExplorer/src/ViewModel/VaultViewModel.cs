/*
 * Fetches the folder list once, when the model is built, and answers every ChildFolders call from
 * that same list.
 */
using System.Collections.Generic;
using System.Linq;
using Melnotro.Sdk.DxpAppServer;
using VaultExplorer.Classes;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
    /// <summary>
    /// The folder tree: the session's folder list, children under their parent.
    /// </summary>
    public class VaultViewModel
    {
        public VaultViewModel(IVaultRepository vaultRepository)
        {
            Folders = SessionManager.GetVaultFolderList(vaultRepository);
        }

        public VaultFolderList Folders { get; private set; }

        public IEnumerable<VaultFolder> ChildFolders(string parentFolderGuid)
        {
            // Null and empty parent GUIDs count as equal, so ChildFolders(null) and
            // ChildFolders("") both give the folders whose ParentFolderGUID is null or empty;
            // siblings come sorted by HRID.
            return Folders.Where(f => (f.ParentFolderGUID ?? string.Empty) == (parentFolderGuid ?? string.Empty)).OrderBy(f => f.HRID);
        }
    }
}
