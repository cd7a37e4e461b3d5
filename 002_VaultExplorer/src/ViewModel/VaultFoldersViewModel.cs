/*
 * Prepares the data for a folder create or edit form: the folder's own fields, the list of folder
 * types and the item naming schemes offered by the repository. The overload without a GUID gives a
 * blank form preset to one fixed folder type. The other overload copies an existing folder's
 * fields and the default of its naming-scheme parameter. Both fill the folder-type list through
 * FillVaultFoldersList.
 */
using System;
using System.Collections.Generic;
using Melnotro.Sdk.DxpAppServer;
using System.Linq;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
	public class VaultFoldersViewModel
	{
		public string FolderTypeGUID { get; set; }
		public string Guid { get; set; }
		public string Hrid { get; set; }
		public string Description { get; set; }
		public string ParentFolderGuid { get; set; }
		public List<FolderWrapper> VaultFoldersList;
		public List<string> ItemNamingSchemeList;
		public string ItemNamingScheme { get; set; }

		public VaultFoldersViewModel()
		{
			VaultFoldersList = new List<FolderWrapper>();
			ItemNamingSchemeList = new List<string>();
		}

		public static VaultFoldersViewModel Create(IVaultRepository vaultRepository)
		{
			VaultFoldersViewModel result = new VaultFoldersViewModel();
			// Fixed folder type GUID preselected for a new folder.
			result.FolderTypeGUID = "28E8A24F-56A4-4384-93B1-BEC0FB2687AD";
			FillVaultFoldersList(result.VaultFoldersList, vaultRepository);
			result.ItemNamingSchemeList = vaultRepository.ItemNamingSchemeList;
		
			return result;
		}

        public static VaultFoldersViewModel Create(string folderGuid, IVaultRepository vaultRepository)
        {
            VaultFolder folder = vaultRepository.GetFolderByGUID(folderGuid);
            VaultFoldersViewModel result = new VaultFoldersViewModel();
            FillVaultFoldersList(result.VaultFoldersList, vaultRepository);

            result.Guid = folder.GUID;
            result.Hrid = folder.HRID;
            result.Description = folder.Description;
            result.FolderTypeGUID = folder.FolderTypeGUID;
            result.ParentFolderGuid = folder.ParentFolderGUID;
            result.ItemNamingSchemeList = vaultRepository.ItemNamingSchemeList;
            // The naming scheme is the default value of the parameter whose HRID equals the
            // repository's NamingSchemeParam; without such a parameter ItemNamingScheme stays
            // null.
            VaultFolderParameter namingSchemeParam = folder.FolderParameters.FirstOrDefault(p => p.HRID == vaultRepository.NamingSchemeParam);
            
            if (namingSchemeParam != null)
            {
                result.ItemNamingScheme = namingSchemeParam.DefaultValue;                
            }

            return result;
        }

        /// <summary>
        /// Appends one wrapper per folder type, in the order the repository returns them, without
        /// clearing the list first.
        /// </summary>
        private static void FillVaultFoldersList(List<FolderWrapper> vaultFoldersList, IVaultRepository vaultRepository)
        {
            foreach (VaultFolderType item in vaultRepository.GetFolderTypes())
            {
                vaultFoldersList.Add(new FolderWrapper { Guid = item.GUID, Hrid = item.HRID});
            }
        }

	}

	public class FolderWrapper
	{
		public string Guid { get; set; }
		public string Hrid { get; set; }
		/// <summary>
		/// The path embeds the folder type GUID, e.g. Guid "ABC" gives
		/// ~/EmbeddedContent/Content.VaultExplorerContent.Images.Folders.ABC.png.
		/// </summary>
		public string ImageUrl { get { return string.Format("~/EmbeddedContent/Content.VaultExplorerContent.Images.Folders.{0}.png", Guid); } }
	}
}
