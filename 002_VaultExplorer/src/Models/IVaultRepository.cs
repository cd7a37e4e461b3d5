/*
 * Contract for reading and changing a vault: folders and folder types, items, item revisions and
 * their links, lifecycle states, access-control lists and a vault search. Folders, items,
 * revisions and states are addressed by GUID strings, with HRID and description as their editable
 * fields. The list methods narrow their results with a filter string.
 */
using System.Collections.Generic;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.VaultServiceProxy;

namespace VaultExplorer.Models
{
    public interface IVaultRepository
    {
        List<string> ItemNamingSchemeList { get; }
        string NamingSchemeParam { get; }
        VaultFolderList FolderList(string Filter);
        VaultFolderTypeList GetFolderTypes();
        string CreateFolder(string HRID, string Description, string folderTypeGuid, string ParentFolderGuid, string ItemNamingScheme);
        void UpdateFolder(string GUID, string HRID, string Description, string FolderTypeGuid, string ParentFolderGuid, string ItemNamingScheme);
        /// <summary>
        /// Returns nothing, so its result can only come back by filling the dictionary the caller
        /// passes in.
        /// </summary>
        void GetParentFolders(string folderGuid, Dictionary<string, string> foldersList);
        VaultFolder GetFolderByGUID(string GUID);
        void DeleteFolderByGuid(string GUID);
        /// <summary>
        /// Also void, so entries can only come back inside the list passed in; SetACLEntries
        /// reports failure text through ErrMsg instead of a return value.
        /// </summary>
        void GetACLEntries(string ObjectID, _TACLEntryList Entries);
        void SetACLEntries(string ObjectID, string ObjectType, bool ApplyToChildren, _TACLEntryList Entries, out string ErrMsg);
        ALU_SearchResult ALU_SearchVault(string Query);
        VaultInfo GetVaultInfo();
        VaultItemList ItemListFromFolder(string folderGuid, string contentTypeGuid);
        void DeleteItemByGuid(string Guid);
        VaultItem GetItemByGuid(string guid);
        VaultItemRevisionLinkList GetItemRevisionLinks(string filter);
        VaultItemRevisionList ItemRevisions(string filter);
        VaultItemRevision GetItemRevisionByGuid(string guid);
        void DeleteItemRevisionByGuid(string Guid);
        string GetItemRevisionDownloadUrl(string itemRevisionGuid);
        VaultLifeCycleState GetLifeCycleStateByGuid(string GUID);
        VaultLifeCycleStateList GetLifeCycleStates();
    }
}
