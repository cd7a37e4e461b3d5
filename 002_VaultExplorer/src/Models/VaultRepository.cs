/*
 * Wraps one VaultClient behind IVaultRepository and turns folder, item, revision, ACL, search and
 * life-cycle requests into calls on that client. The constructor logs the client in with the
 * current user's session when it has none, so later calls run under that session. Each folder
 * stores its item naming scheme as a folder parameter keyed by NamingSchemeParam, which
 * CreateFolder and UpdateFolder write. The two parent-walk helpers follow ParentFolderGUID links
 * recursively to collect a folder chain. Life-cycle states are cached in the ASP.NET session after
 * the first fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.VaultServiceProxy;
using Melnotro.Sdk.DxpAppServer.Web;
using DevExpress.Data;
using VaultExplorer.Classes;
using VaultExplorer.ViewModel;

namespace VaultExplorer.Models
{
    public class VaultRepository : IVaultRepository
    {
        private readonly VaultClient context;
        /// <summary>
        /// This is the HRID of the folder parameter that holds a folder's item naming scheme.
        /// </summary>
        private readonly string namingSchemeParam = "$$!NAMING_SCHEME!$$";
        /// <summary>
        /// The first entry means "no scheme"; CreateFolder and UpdateFolder compare against First(),
        /// so it has to stay first.
        /// </summary>
        private List<string> itemNamingSchemeList = new List<string>()
        {
            "[NO ITEM NAMING SCHEME]",
            "$CONTENT_TYPE_CODE-001-{0000}",
            "$CONTENT_TYPE_CODE-001-{A00}",
            "$FOLDER_TYPE_CODE-001-{0000}",
            "$FOLDER_TYPE_CODE-001-{A000}"
        };

        public VaultRepository(VaultClient context)
        {
            this.context = context;

            // Login happens only when the client has no session, the request user is an
            // IDSPrincipal and a current user exists; otherwise the client is used as given. When
            // the session is empty, HttpContext.Current must be available.
            if (string.IsNullOrEmpty(this.context.SessionID) && HttpContext.Current.User is IDSPrincipal)
                if (IDSUtils.CurrentUser() != null)
                    this.context.Login(IDSUtils.CurrentUser().SessionID);
        }

        public List<string> ItemNamingSchemeList
        {
            get { return itemNamingSchemeList; }
        }

        public string NamingSchemeParam
        {
            get { return namingSchemeParam; }
        }

        public VaultFolderList FolderList(string Filter)
        {
            // A null or empty filter returns every folder; any other value is passed to the client
            // as the folder filter.
            if (string.IsNullOrEmpty(Filter))
            {
                return context.GetAllFolders();
            }

            return context.GetFolders(Filter, null);
        }

        public VaultFolderTypeList GetFolderTypes()
        {
            return context.GetFolderTypes("");
        }

        public string CreateFolder(string HRID, string Description, string folderTypeGuid,
                                   string ParentFolderGuid, string ItemNamingScheme)
        {
            // The naming-scheme parameter reads folder.GUID before AddFolder, and the method
            // returns the same GUID afterwards.
            var folder = new VaultFolder(HRID, folderTypeGuid, true);

            // An absent parent is stored as an empty string, which is where both parent-walk
            // helpers below stop.
            if (!string.IsNullOrEmpty(ParentFolderGuid))
                folder.ParentFolderGUID = ParentFolderGuid;
            else
                folder.ParentFolderGUID = string.Empty;

            // Windows line breaks are removed, so "a\r\nb" is saved as "ab"; a lone "\n" stays.
            if (!string.IsNullOrEmpty(Description))
                Description = Description.Replace("\r\n", string.Empty);

            folder.Description = Description;

            // Choosing the first list entry stores an empty scheme.
            if (ItemNamingScheme == itemNamingSchemeList.First())
            {
                ItemNamingScheme = string.Empty;
            }

            // The parameter is added even when the scheme is empty, so every folder created here
            // carries it.
            folder.FolderParameters.Add(new VaultFolderParameter(NamingSchemeParam,
                                                                 folder.GUID,
                                                                 ItemNamingScheme, false));

            context.AddFolder(folder);

            return folder.GUID;
        }

        public void UpdateFolder(string GUID, string HRID, string Description, string FolderTypeGuid,
                                 string ParentFolderGuid, string ItemNamingScheme)
        {
            // Loads the folder with its items, overwrites only the fields set below, and saves the
            // whole object back.
            VaultFolder folder = GetFolderByGUID(GUID);

            folder.HRID = HRID;
            // Unlike CreateFolder, a null or empty description keeps the stored description
            // unchanged.
            if (!string.IsNullOrEmpty(Description))
                folder.Description = Description.Replace("\r\n", string.Empty);

            folder.FolderTypeGUID = FolderTypeGuid;

            if (ItemNamingScheme == itemNamingSchemeList.First())
            {
                ItemNamingScheme = string.Empty;
            }

            VaultFolderParameter parameter = folder.FolderParameters.FirstOrDefault(p => p.HRID == NamingSchemeParam);
            // When no parameter exists, one is added only for a non-empty scheme. An existing
            // parameter is always overwritten, including with an empty scheme.
            if (parameter == null)
            {
                if (ItemNamingScheme != string.Empty)
                {
                    parameter = new VaultFolderParameter(NamingSchemeParam,
                                                                         folder.GUID,
                                                                         ItemNamingScheme, false);
                    folder.FolderParameters.Add(parameter);
                }
            }
            else
            {
                parameter.DefaultValue = ItemNamingScheme;
            }

            context.UpdateFolder(folder);
        }

        /// <summary>
        /// Collects the starting GUID and then each ancestor GUID, from the folder upward. For
        /// folder C under B under A this gives C, B, A. The starting GUID is added even when no
        /// folder exists for it, and a null list or GUID adds nothing.
        /// </summary>
        public void GetParentFoldersGuids(string FolderGUID, List<string> FoldersList)
        {
            if (FoldersList == null || FolderGUID == null) return;
            FoldersList.Add(FolderGUID);

            var folder = context.GetFolderByGuid(FolderGUID);
            if (folder != null)
                if (!string.IsNullOrEmpty(folder.ParentFolderGUID))
                    GetParentFoldersGuids(folder.ParentFolderGUID, FoldersList);
        }

        /// <summary>
        /// Makes list of vault folders
        /// </summary>
        /// <param name="folderGuid">Target folder guid</param>
        /// <param name="foldersList">Resultat list with GUID-HRID pare</param>
        public void GetParentFolders(string folderGuid, Dictionary<string, string> foldersList)
        {
            // Does the same walk but records GUID-HRID pairs, and only for folders that exist. The
            // first GUID with no folder, including the starting one, adds the shared-with-me entry
            // and ends the walk. Dictionary.Add throws on a GUID that is already present.
            if (foldersList == null || folderGuid == null) return;

            var folder = context.GetFolderByGuid(folderGuid);
            if (folder == null)
            {
                foldersList.Add(Utils.SharedWithMeFolderGuid, Utils.SharedWithMeFolderHrid);
                return;
            }
            foldersList.Add(folder.GUID, folder.HRID);

            if (!string.IsNullOrEmpty(folder.ParentFolderGUID))
                GetParentFolders(folder.ParentFolderGUID, foldersList);
        }

        public VaultFolder GetFolderByGUID(string GUID)
        {
            // Asks the client to return the folder together with its items.
            return context.GetFolderByGuid(GUID,
                                           new VaultRequestOptions(
                                               VaultRequestOption.OP_GETFOLDERITEMS));
        }

        public void DeleteFolderByGuid(string GUID)
        {
            context.DeleteFolderByGuid(GUID);
        }

        public void GetACLEntries(string ObjectID, _TACLEntryList Entries)
        {
            context.GetACLEntries(ObjectID, Entries);
        }

        public void SetACLEntries(string ObjectID, string ObjectType,
                                  bool ApplyToChildren, _TACLEntryList Entries, out string ErrMsg)
        {
            context.SetACLEntries(ObjectID, ObjectType, ApplyToChildren,
                                  Entries, false, false, out ErrMsg);
        }

        // STS_LC-287 Helper method added to pass searches to Vault
        public ALU_SearchResult ALU_SearchVault(string Query)
        {
            // One call searches folders, items and item revisions, with group awareness, user
            // names and separate results. It returns page 0 with at most 500 results and 500
            // occurrences.
            var result = context.ALU_SearchVault(Query, new ALU_SearchScope
            {
                Folders = true,
                Items = true,
                ItemRevisions = true,
                GroupAware = true,
                IncludeUserNames = true,
                SeparateResults = true,
                MaxOccurrences = 500,
                SearchOptions = new ALU_SearchOptions
                {
                    CatOnly = false,
                    NoFacetRecalc = false,
                    PageIndex = 0,
                    PageSize = 500
                }
            });
            return result;
        }

        public VaultInfo GetVaultInfo()
        {
            return context.GetVaultInfo();
        }

        public VaultItemList ItemListFromFolder(string folderGuid, string contentTypeGuid)
        {
            // Builds a filter such as FOLDERGUID='f1' AND CONTENTTYPEGUID='c1' from whichever
            // arguments are non-empty; when both are empty the filter is an empty string. Single
            // quotes are doubled, so O'Brien becomes 'O''Brien' and the value stays inside its
            // literal.
            var filter = new List<string>();
            if (!string.IsNullOrEmpty(folderGuid))
            {
                filter.Add(string.Format("FOLDERGUID='{0}'", folderGuid.Replace("'", "''")));
            }
            // STS_LC-362 Updated to show the Items in the context of the Content Types which a User can actually use, when selecting the Add Workspace Input
            if (!string.IsNullOrEmpty(contentTypeGuid))
            {
                filter.Add(string.Format("CONTENTTYPEGUID='{0}'", contentTypeGuid.Replace("'", "''")));
            }

            // Each item comes with its revision parameters, content type, parameter content type
            // and life-cycle state.
            return context.GetItems(string.Join(" AND ", filter),
                                    new VaultRequestOptions(
                                        VaultRequestOption.OP_FETCHREVISIONPARAMETERS,
                                        VaultRequestOption.OP_CONTENTTYPE,
                                        VaultRequestOption.OP_RETURNPARAMETERCONTENTTYPE,
                                        VaultRequestOption.OP_LIFECYCLESTATE));
        }

        public Dictionary<string, string> GetContentTypesDictionary()
        {
            // ToDictionary throws if two content types share a GUID.
            return context.GetContentTypes().ToDictionary(m => m.GUID, m => m.HRID);
        }

        public void DeleteItemByGuid(string Guid)
        {
            context.DeleteItemByGuid(Guid);
        }

        public VaultItem GetItemByGuid(string guid)
        {
            return context.GetItemByGuid(guid, new VaultRequestOptions(
                                                   VaultRequestOption.OP_FETCHREVISIONPARAMETERS,
                                                   VaultRequestOption.OP_CONTENTTYPE));
        }

        public VaultItemRevisionLinkList GetItemRevisionLinks(string filter)
        {
            return context.GetItemRevisionLinks(filter);
        }

        public VaultItemRevisionList ItemRevisions(string filter)
        {
            return context.GetItemRevisions(filter);
        }

        public VaultItemRevision GetItemRevisionByGuid(string guid)
        {
            return context.GetItemRevisionByGuid(guid);
        }

        public void DeleteItemRevisionByGuid(string Guid)
        {
            context.DeleteItemRevisionByGuid(Guid);
        }

        public string GetItemRevisionDownloadUrl(string itemRevisionGuid)
        {
            return context.GetItemRevisionDownloadUrl(itemRevisionGuid);
        }

        public VaultLifeCycleState GetLifeCycleStateByGuid(string GUID)
        {
            return context.GetLifeCycleStateByGuid(GUID);
        }

        public VaultLifeCycleStateList GetLifeCycleStates()
        {
            VaultLifeCycleStateList res = null;
            // States are fetched once per session and then read from
            // Session["LifeCycleStatesList"], so server-side changes appear only in a new session.
            // A null result from the client is fetched again on the next call.
            if (HttpContext.Current.Session["LifeCycleStatesList"] == null)
            {
                res = context.GetLifeCycleStates(string.Empty);
                HttpContext.Current.Session["LifeCycleStatesList"] = res;
            }
            else
            {
                res = (VaultLifeCycleStateList)HttpContext.Current.Session["LifeCycleStatesList"];
            }
            return res;
        }
    }
}
