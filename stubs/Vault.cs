// Stand-in for the maker's vault SDK and vault service (Melnotro.Sdk.DxpAppServer, its VaultServiceProxy):
// a small working vault kept in memory, loaded from stubs/seed/vault.json; changes last while the process runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using DxpServerSDK;
using Melnotro.Sdk.DxpAppServer.VaultServiceProxy;

namespace Melnotro.Sdk.DxpAppServer.VaultServiceProxy
{
    public enum TACLUserScopeMode { usmOrganization, usmUser, usmGroup }

    public class TACLEntry
    {
        public string ObjectID { get; set; }
        public TACLUserScopeMode UserScopeMode { get; set; }
        public string UserScope { get; set; }
        public int AllowPermissions { get; set; }
        public string DisplayName { get; set; }
    }

    public class _TACLEntryList : List<TACLEntry> { }

    public class _StringList : List<string> { }

    public class ALU_LifeCycleState { }

    public class ALU_SearchOptions
    {
        public bool CatOnly { get; set; }
        public bool NoFacetRecalc { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }

    public class ALU_SearchScope
    {
        public bool Folders { get; set; }
        public bool Items { get; set; }
        public bool ItemRevisions { get; set; }
        public bool GroupAware { get; set; }
        public bool IncludeUserNames { get; set; }
        public bool SeparateResults { get; set; }
        public int MaxOccurrences { get; set; }
        public ALU_SearchOptions SearchOptions { get; set; }
    }

    public class ALU_SearchItem
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public string ObjectClass { get; set; }
        public DateTime LastModifiedAt { get; set; }
        public string LastModifiedByName { get; set; }
        public _StringList Parameters { get; set; }
    }

    public class ALU_SearchResult
    {
        public ALU_SearchItem[] SearchItems { get; set; }
    }
}

namespace Melnotro.Sdk.DxpAppServer
{
    public enum VaultRequestOption
    {
        OP_GETFOLDERITEMS, OP_FETCHREVISIONPARAMETERS, OP_CONTENTTYPE, OP_RETURNPARAMETERCONTENTTYPE, OP_LIFECYCLESTATE
    }

    public class VaultRequestOptions
    {
        /// <summary>The in-memory vault always answers in full, so the options change nothing.</summary>
        public VaultRequestOptions(params VaultRequestOption[] options)
        {
        }
    }

    public class DxpEnumerator<T, TProxy> : List<T> { }

    public class VaultInfo
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
    }

    public class VaultFolderType
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
    }

    public class VaultContentType
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
    }

    public class VaultLifeCycleState
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public int Color { get; set; }
        public int TextColor { get; set; }
    }

    public class VaultFolderParameter
    {
        public VaultFolderParameter()
        {
        }

        public VaultFolderParameter(string hrid, string folderGuid, string defaultValue, bool required)
        {
            HRID = hrid;
            FolderGUID = folderGuid;
            DefaultValue = defaultValue;
            Required = required;
        }

        public string HRID { get; set; }
        public string FolderGUID { get; set; }
        public string DefaultValue { get; set; }
        public bool Required { get; set; }
    }

    public class VaultFolder
    {
        public VaultFolder()
        {
            FolderParameters = new List<VaultFolderParameter>();
        }

        public VaultFolder(string hrid, string folderTypeGuid, bool newGuid) : this()
        {
            HRID = hrid;
            FolderTypeGUID = folderTypeGuid;
            if (newGuid)
                GUID = Guid.NewGuid().ToString().ToUpper();
        }

        public string GUID { get; set; }
        public string HRID { get; set; }
        public string Description { get; set; }
        public string FolderTypeGUID { get; set; }
        public string ParentFolderGUID { get; set; }
        public List<VaultFolderParameter> FolderParameters { get; set; }
    }

    public class VaultItemRevision
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public string ItemGUID { get; set; }
        public string FolderGUID { get; set; }
        public string ContentTypeGUID { get; set; }
        public string RevisionId { get; set; }
        public string LifeCycleStateGUID { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public string File { get; set; }
    }

    public class VaultItem
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public string FolderGUID { get; set; }
        public string ContentTypeGUID { get; set; }
        public string Description { get; set; }
        public List<VaultItemRevision> Revisions { get; set; }

        /// <summary>The newest released revision, or null when none is released.</summary>
        public VaultItemRevision EffectiveRevision()
        {
            return (Revisions ?? new List<VaultItemRevision>()).Where(r => r.ReleaseDate != DateTime.MinValue)
                .OrderBy(r => r.CreatedAt).LastOrDefault();
        }
    }

    public class VaultItemRevisionLink
    {
        public string ParentItemRevisionGUID { get; set; }
        public string ChildItemRevisionGUID { get; set; }
        public string HRID { get; set; }
    }

    public class VaultFolderList : List<VaultFolder> { }
    public class VaultFolderTypeList : List<VaultFolderType> { }
    public class VaultItemList : List<VaultItem> { }
    public class VaultItemRevisionList : List<VaultItemRevision> { }
    public class VaultItemRevisionLinkList : List<VaultItemRevisionLink> { }
    public class VaultLifeCycleStateList : DxpEnumerator<VaultLifeCycleState, ALU_LifeCycleState> { }

    /// <summary>Client of the vault service; every call is answered from and applied to the in-memory store.</summary>
    public class VaultClient
    {
        private readonly Uri serviceUri;

        public VaultClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        public string SessionID { get; private set; }

        public void Login(string sessionId)
        {
            if (!IdsStore.ValidateSession(sessionId))
                throw new UnauthorizedAccessException("Invalid session");
            SessionID = sessionId;
        }

        private VaultSeed Data
        {
            get
            {
                if (SessionID == null)
                    throw new UnauthorizedAccessException("Not logged in to the vault");
                return VaultStore.Data;
            }
        }

        private static T Copy<T>(T value)
        {
            return value == null ? value : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        private static TList Select<TList, T>(IEnumerable<T> source, string filter) where TList : List<T>, new()
        {
            var list = new TList();
            list.AddRange(source.Where(m => VaultStore.Matches(m, filter)).Select(Copy));
            return list;
        }

        private VaultItemRevision Fill(VaultItemRevision revision)
        {
            var item = Data.Items.FirstOrDefault(i => i.GUID == revision.ItemGUID);
            revision.FolderGUID = item == null ? null : item.FolderGUID;
            revision.ContentTypeGUID = item == null ? null : item.ContentTypeGUID;
            return revision;
        }

        private VaultItem Fill(VaultItem item)
        {
            item.Revisions = Data.Revisions.Where(r => r.ItemGUID == item.GUID).Select(Copy).Select(Fill).ToList();
            return item;
        }

        public VaultFolderList GetAllFolders()
        {
            return GetFolders(string.Empty, null);
        }

        public VaultFolderList GetFolders(string filter, VaultRequestOptions options)
        {
            lock (VaultStore.Sync)
                return Select<VaultFolderList, VaultFolder>(Data.Folders, filter);
        }

        public VaultFolderTypeList GetFolderTypes(string filter)
        {
            lock (VaultStore.Sync)
                return Select<VaultFolderTypeList, VaultFolderType>(Data.FolderTypes, filter);
        }

        public List<VaultContentType> GetContentTypes()
        {
            lock (VaultStore.Sync)
                return Data.ContentTypes.Select(Copy).ToList();
        }

        public VaultFolder GetFolderByGuid(string guid)
        {
            return GetFolderByGuid(guid, null);
        }

        public VaultFolder GetFolderByGuid(string guid, VaultRequestOptions options)
        {
            lock (VaultStore.Sync)
                return Copy(Data.Folders.FirstOrDefault(f => f.GUID == guid));
        }

        public void AddFolder(VaultFolder folder)
        {
            lock (VaultStore.Sync)
                Data.Folders.Add(Copy(folder));
        }

        public void UpdateFolder(VaultFolder folder)
        {
            lock (VaultStore.Sync)
            {
                var index = Data.Folders.FindIndex(f => f.GUID == folder.GUID);
                if (index < 0)
                    throw new Exception("Folder not found");
                Data.Folders[index] = Copy(folder);
            }
        }

        /// <summary>Removes the folder with its sub-folders, their items and revisions.</summary>
        public void DeleteFolderByGuid(string guid)
        {
            lock (VaultStore.Sync)
            {
                var folders = new List<string> { guid };
                for (var i = 0; i < folders.Count; i++)
                    folders.AddRange(Data.Folders.Where(f => f.ParentFolderGUID == folders[i]).Select(f => f.GUID));
                foreach (var item in Data.Items.Where(m => folders.Contains(m.FolderGUID)).ToList())
                    DeleteItemByGuid(item.GUID);
                Data.Folders.RemoveAll(f => folders.Contains(f.GUID));
            }
        }

        public VaultItemList GetItems(string filter, VaultRequestOptions options)
        {
            lock (VaultStore.Sync)
            {
                var list = Select<VaultItemList, VaultItem>(Data.Items, filter);
                list.ForEach(m => Fill(m));
                return list;
            }
        }

        public VaultItem GetItemByGuid(string guid)
        {
            return GetItemByGuid(guid, null);
        }

        public VaultItem GetItemByGuid(string guid, VaultRequestOptions options)
        {
            lock (VaultStore.Sync)
            {
                var item = Copy(Data.Items.FirstOrDefault(i => i.GUID == guid));
                return item == null ? null : Fill(item);
            }
        }

        public void DeleteItemByGuid(string guid)
        {
            lock (VaultStore.Sync)
            {
                foreach (var revision in Data.Revisions.Where(r => r.ItemGUID == guid).ToList())
                    DeleteItemRevisionByGuid(revision.GUID);
                Data.Items.RemoveAll(i => i.GUID == guid);
            }
        }

        public VaultItemRevisionList GetItemRevisions(string filter)
        {
            lock (VaultStore.Sync)
            {
                var list = new VaultItemRevisionList();
                list.AddRange(Data.Revisions.Select(Copy).Select(Fill).Where(r => VaultStore.Matches(r, filter)));
                return list;
            }
        }

        public VaultItemRevision GetItemRevisionByGuid(string guid)
        {
            return GetItemRevisions(string.Format("GUID='{0}'", (guid ?? string.Empty).Replace("'", "''"))).FirstOrDefault();
        }

        public void DeleteItemRevisionByGuid(string guid)
        {
            lock (VaultStore.Sync)
            {
                Data.Revisions.RemoveAll(r => r.GUID == guid);
                Data.Links.RemoveAll(l => l.ParentItemRevisionGUID == guid || l.ChildItemRevisionGUID == guid);
            }
        }

        public VaultItemRevisionLinkList GetItemRevisionLinks(string filter)
        {
            lock (VaultStore.Sync)
            {
                var list = Select<VaultItemRevisionLinkList, VaultItemRevisionLink>(Data.Links, filter);
                foreach (var link in list)
                    link.HRID = Data.Revisions.Where(r => r.GUID == link.ChildItemRevisionGUID).Select(r => r.HRID).FirstOrDefault();
                return list;
            }
        }

        /// <summary>Files of revisions lie under the vault URL, in files/.</summary>
        public string GetItemRevisionDownloadUrl(string itemRevisionGuid)
        {
            var revision = GetItemRevisionByGuid(itemRevisionGuid);
            return revision == null || string.IsNullOrEmpty(revision.File)
                ? string.Empty
                : new Uri(serviceUri, "files/" + Uri.EscapeDataString(revision.File)).ToString();
        }

        public VaultLifeCycleStateList GetLifeCycleStates(string filter)
        {
            lock (VaultStore.Sync)
                return Select<VaultLifeCycleStateList, VaultLifeCycleState>(Data.LifeCycleStates, filter);
        }

        public VaultLifeCycleState GetLifeCycleStateByGuid(string guid)
        {
            lock (VaultStore.Sync)
                return Copy(Data.LifeCycleStates.FirstOrDefault(s => s.GUID == guid));
        }

        public VaultInfo GetVaultInfo()
        {
            return Copy(Data.Info);
        }

        public void GetACLEntries(string objectId, _TACLEntryList entries)
        {
            lock (VaultStore.Sync)
                entries.AddRange(Data.ACL.Where(e => e.ObjectID == objectId).Select(Copy));
        }

        /// <summary>Replaces the object's entries; with applyToChildren a folder's sub-folders and items get them too.</summary>
        public void SetACLEntries(string objectId, string objectType, bool applyToChildren, _TACLEntryList entries,
                                  bool keepOwner, bool notify, out string errMsg)
        {
            lock (VaultStore.Sync)
            {
                var objects = new List<string> { objectId };
                if (!Data.Folders.Any(f => f.GUID == objectId) && !Data.Items.Any(i => i.GUID == objectId))
                {
                    errMsg = string.Format("{0} {1} not found", objectType, objectId);
                    return;
                }
                for (var i = 0; applyToChildren && i < objects.Count; i++)
                {
                    objects.AddRange(Data.Folders.Where(f => f.ParentFolderGUID == objects[i]).Select(f => f.GUID));
                    objects.AddRange(Data.Items.Where(m => m.FolderGUID == objects[i]).Select(m => m.GUID));
                }
                Data.ACL.RemoveAll(e => objects.Contains(e.ObjectID));
                foreach (var id in objects)
                {
                    foreach (var entry in entries)
                    {
                        var copy = Copy(entry);
                        copy.ObjectID = id;
                        copy.DisplayName = IdsStore.DisplayName(entry.UserScope);
                        Data.ACL.Add(copy);
                    }
                }
                errMsg = string.Empty;
            }
        }

        /// <summary>Finds folders, items and revisions whose name or description holds the query.</summary>
        public ALU_SearchResult ALU_SearchVault(string query, ALU_SearchScope scope)
        {
            Func<string, bool> hit = s => s != null && s.IndexOf(query ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
            // A folder or item was last modified when its newest revision was made.
            Func<IEnumerable<VaultItemRevision>, DateTime> newest = list => list.Select(r => r.CreatedAt).DefaultIfEmpty().Max();
            var revisions = GetItemRevisions(string.Empty);
            var found = new List<ALU_SearchItem>();
            if (scope.Folders)
                found.AddRange(GetAllFolders().Where(f => hit(f.HRID) || hit(f.Description)).Select(f => SearchItem("Folder", f.GUID, f.HRID,
                    newest(revisions.Where(r => r.FolderGUID == f.GUID)), "Description=" + f.Description, "FolderTypeGUID=" + f.FolderTypeGUID)));
            if (scope.Items)
                found.AddRange(GetItems(string.Empty, null).Where(m => hit(m.HRID) || hit(m.Description)).Select(m => SearchItem("Item", m.GUID, m.HRID,
                    newest(m.Revisions), "Description=" + m.Description, "FolderGUID=" + m.FolderGUID, "ContentTypeGUID=" + m.ContentTypeGUID)));
            if (scope.ItemRevisions)
                found.AddRange(revisions.Where(r => hit(r.HRID) || hit(r.Description)).Select(r => SearchItem("ItemRevision", r.GUID, r.HRID,
                    r.CreatedAt, "Description=" + r.Description, "Comment=" + r.Comment, "FolderGUID=" + r.FolderGUID, "ContentTypeGUID=" + r.ContentTypeGUID)));
            return new ALU_SearchResult { SearchItems = found.Take(scope.MaxOccurrences).ToArray() };
        }

        private static ALU_SearchItem SearchItem(string objectClass, string guid, string hrid, DateTime modified, params string[] parameters)
        {
            var list = new _StringList();
            list.AddRange(parameters);
            return new ALU_SearchItem { ObjectClass = objectClass, GUID = guid, HRID = hrid, Parameters = list, LastModifiedAt = modified };
        }
    }

    /// <summary>The vault seed file's shape.</summary>
    public class VaultSeed
    {
        public VaultInfo Info { get; set; }
        public List<VaultFolderType> FolderTypes { get; set; }
        public List<VaultContentType> ContentTypes { get; set; }
        public List<VaultLifeCycleState> LifeCycleStates { get; set; }
        public List<VaultFolder> Folders { get; set; }
        public List<VaultItem> Items { get; set; }
        public List<VaultItemRevision> Revisions { get; set; }
        public List<VaultItemRevisionLink> Links { get; set; }
        public List<TACLEntry> ACL { get; set; }
    }

    public static class VaultStore
    {
        public static readonly object Sync = new object();
        private static readonly Lazy<VaultSeed> data = new Lazy<VaultSeed>(() => SeedFile.Read<VaultSeed>("vault.json"));
        private static readonly Regex Condition = new Regex(@"(\w+)\s*=\s*'((?:[^']|'')*)'");

        public static VaultSeed Data
        {
            get { return data.Value; }
        }

        /// <summary>A filter is FIELD='value' conditions joined by AND, quotes doubled; an empty filter matches all.</summary>
        public static bool Matches(object value, string filter)
        {
            foreach (Match condition in Condition.Matches(filter ?? string.Empty))
            {
                var property = value.GetType().GetProperty(condition.Groups[1].Value,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                var actual = property == null ? null : Convert.ToString(property.GetValue(value));
                if (!string.Equals(actual, condition.Groups[2].Value.Replace("''", "'"), StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}

namespace DxpServerSDK
{
    /// <summary>Finds the seed folder, stubs/seed, from the running program's folder upwards.</summary>
    public static class SeedFile
    {
        public static string Folder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var seed = Path.Combine(dir.FullName, "stubs", "seed");
                if (Directory.Exists(seed))
                    return seed;
            }
            throw new DirectoryNotFoundException("stubs/seed not found");
        }

        public static T Read<T>(string name)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(Folder(), name)));
        }
    }
}
