/*
 * Turns one vault search into grid rows. Create runs vaultRepository.ALU_SearchVault and maps each
 * folder, item or item-revision hit to a SearchViewModel with a link key, breadcrumb path and icon
 * path; hits of any other class are dropped. Values come from the hit's "Name=value" parameter
 * strings through GetParamValue. Breadcrumbs come from BuildBreadcrumbs, which walks parent GUIDs
 * through the folder list that SessionManager returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.VaultServiceProxy;
using DevExpress.Data.Linq.Helpers;
using VaultExplorer.Classes;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
    public class SearchViewModel
    {
        /// <summary>
        /// The row key is the hit's GUID, whatever its object class.
        /// </summary>
        public string KeyColumn { get; set; }
        public string ItemColumn { get; set; }
        /// <summary>
        /// A relative link such as "Item/{guid}" or "Revision/{guid}"; folder hits leave it null.
        /// </summary>
        public string ItemColumnRedirectKey { get; set; }
        public string FolderColumn { get; set; }
        public string FolderColumnRedirectKey { get; set; }
        public string ContentTypeGUID { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
        public DateTime LastModifiedAt { get; set; }
        public string LastModifiedByName { get; set; }
        public string ImagePath { get; set; }

        public static IEnumerable<SearchViewModel> Create(string searchString, ISearchRepository searchRepository, 
            IVaultRepository vaultRepository)
        {
            var items = new List<SearchViewModel>();

            // Get search results
            var result = vaultRepository.ALU_SearchVault(searchString);
            // A null result, a null hit list or an empty hit list all return an empty list before
            // the folder list is loaded.
            if ((result == null) || (result.SearchItems == null) || (result.SearchItems.Count() == 0))
                return items;

            // Get full folder list to build breadcrumbs
            VaultFolderList folderList = SessionManager.GetVaultFolderList(vaultRepository);

            // Model
            SearchViewModel item;
            foreach (ALU_SearchItem si in result.SearchItems)
            {
                item = new SearchViewModel();

                item.KeyColumn = si.GUID;
                item.LastModifiedAt = si.LastModifiedAt;
                item.Comment = GetParamValue(si.Parameters, @"Comment");
                item.Description = GetParamValue(si.Parameters, @"Description");
                item.LastModifiedByName = si.LastModifiedByName;

                // Folder hits use their own GUID for the breadcrumb and FolderTypeGUID for the
                // icon. Item and revision hits use their FolderGUID and ContentTypeGUID parameters
                // and differ only in the "Item/" or "Revision/" key prefix.
                switch (si.ObjectClass)
                {
                    case "Folder":
                        {
                           // A folder's breadcrumb ends with its own name; for folder Sub under
                           // Root it is "Root\Sub\".
                           item.FolderColumn = BuildBreadcrumbs(folderList, si.GUID, string.Empty);
                           item.FolderColumnRedirectKey = "Folder/" + si.GUID;

                           item.ContentTypeGUID = GetParamValue(si.Parameters, @"FolderTypeGUID");
                           // The icon file is named after the type GUID, so GUID g gives
                           // ...Images.Folders.g.png under the EmbeddedContent route. A missing
                           // parameter gives an empty name, because Format turns null into "".
                           item.ImagePath = string.Format(@"EmbeddedContent/Content.VaultExplorerContent.Images.Folders.{0}.png",
                               item.ContentTypeGUID);

                           break;
                        }
                    case "Item":
                        {
                            item.ItemColumn = si.HRID;
                            item.ItemColumnRedirectKey = "Item/" + si.GUID;
                            item.FolderColumn = BuildBreadcrumbs(folderList, GetParamValue(si.Parameters, @"FolderGUID"),
                                                                string.Empty);
                            item.FolderColumnRedirectKey = "Folder/" + GetParamValue(si.Parameters, @"FolderGUID");
                            item.ContentTypeGUID = GetParamValue(si.Parameters, @"ContentTypeGUID");
                            item.ImagePath = string.Format(@"EmbeddedContent/Content.VaultExplorerContent.Images.Items.{0}.png",
                                item.ContentTypeGUID);
                            break;
                        }
                    case "ItemRevision":
                        {
                            item.ItemColumn = si.HRID;
                            item.ItemColumnRedirectKey = "Revision/" + si.GUID;
                            item.FolderColumn = BuildBreadcrumbs(folderList, GetParamValue(si.Parameters, @"FolderGUID"),
                                                                string.Empty);
                            item.FolderColumnRedirectKey = "Folder/" + GetParamValue(si.Parameters, @"FolderGUID");
                            item.ContentTypeGUID = GetParamValue(si.Parameters, @"ContentTypeGUID");
                            item.ImagePath = string.Format(@"EmbeddedContent/Content.VaultExplorerContent.Images.Items.{0}.png",
                                item.ContentTypeGUID);
                            break;
                        }
                    default:
                        {
                            // continue skips items.Add, so an unknown object class produces no
                            // row.
                            continue;
                        }
                }

                items.Add(item);
            }

            return items;
        }

        private static string GetParamValue(_StringList paramList, string ParamName)
        {
            // Takes the first entry that contains "Name=" anywhere and returns the text after its
            // first '='. For "Description=Main pump" the result is "Main pump", for "Comment=" it
            // is an empty string, and with no matching entry it is null.
            string paramStr = paramList.Where(p => p.IndexOf(ParamName + @"=") >= 0).FirstOrDefault();
            if (!string.IsNullOrEmpty(paramStr))
            {
                paramStr = paramStr.Substring(paramStr.IndexOf('=') + 1);
            }
            return paramStr;
        }

        /// <summary>
        /// Each recursive step finds the folder for guid, puts its HRID and a backslash in front of
        /// path, and moves on to its parent. For Sub (parent Root) and Root (no parent), guid Sub
        /// gives "Root\Sub\", with a trailing backslash. A null list, or a GUID missing from the
        /// list at any step, returns null and drops the partial path.
        /// </summary>
        private static string BuildBreadcrumbs(VaultFolderList folderList, string guid, string path)
        {
            if (folderList == null)
                return null;

            // An empty parent GUID ends the walk and returns the built path; an empty starting
            // GUID returns the initial path unchanged.
            if (string.IsNullOrEmpty(guid))
            {
                return path;
            }

            foreach (VaultFolder folder in folderList)
            {
                if (folder.GUID == guid)
                {
                    return BuildBreadcrumbs(folderList, folder.ParentFolderGUID, folder.HRID + @"\" + path);
                }
            }
            return null;
        }
    }
}
