/*
 * Produces rows for an item and revision tree of a vault folder, in two ways. The static Create
 * returns a flat list in which each item row, showing the item's latest revision, is followed by
 * one row per revision. Each revision row's ParentGUID holds its item row's GUID, so a tree
 * control can rebuild the hierarchy from GUID and ParentGUID alone. CreateTreeListNodesRecursive
 * instead fills a DevExpress tree list node collection directly, two levels deep. It needs an
 * instance built with the repository constructor and a ParentGUID naming the folder.
 */
using System;
using System.Collections.Generic;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.Sdk.DxpAppServer;
using System.Linq;
using DevExpress.Web.Mvc;
using VaultServiceProxy = Melnotro.Sdk.DxpAppServer.VaultServiceProxy;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
	public class VaultItemsRevisionsViewModel
	{
	    /// <summary>
	    /// Set only by the repository constructor; rows built by Create use the parameterless
	    /// constructor, so it stays null there and CreateTreeListNodesRecursive returns at once for
	    /// them.
	    /// </summary>
	    private IVaultRepository vaultRepository;

        public string GUID { get; set; }
		public string HRID { get; set; }
        public string RevisionID { get; set; }
        public string RevisionGUID { get; set; }
		public string Description { get; set; }
		public string Comment { get; set; }
		public string State { get; set; }
		public string StateColor { get; set; }
		public string ContentTypeGUID { get; set; }
		public string ParentGUID { get; set; }
	    public bool CanDownloadRevision { get; set; }

        public VaultItemsRevisionsViewModel()
	    {
	        CanDownloadRevision = false;
	    }

        public VaultItemsRevisionsViewModel(IVaultRepository vaultRepository)
        {
            this.vaultRepository = vaultRepository;
        }

		/// <summary>
		/// Returns an empty list when no folder is given or the folder holds no items; life cycle
		/// states are loaded once and searched for every row.
		/// </summary>
		public static IEnumerable<VaultItemsRevisionsViewModel> Create(IVaultRepository vaultRepository, string ParentFolder, string ContentTypeGuid)
		{
		    var model = new List<VaultItemsRevisionsViewModel>();
			if (String.IsNullOrEmpty(ParentFolder))
			{
				return model;
			}
			// "-1" is passed to the repository as an empty folder GUID.
			VaultItemList items = vaultRepository.ItemListFromFolder(ParentFolder == "-1" ? String.Empty : ParentFolder, ContentTypeGuid);

			if (items.Count == 0)
			{
				return model;
			}

			DxpEnumerator<VaultLifeCycleState, VaultServiceProxy.ALU_LifeCycleState> lifeCycles = vaultRepository.GetLifeCycleStates();

			foreach (VaultItem item in items)
			{
				// The revision with the latest CreatedAt represents the item; an item without
				// revisions adds no rows at all.
				VaultItemRevision lastItemRevision = item.Revisions.OrderBy(r => r.CreatedAt).LastOrDefault();
				if (lastItemRevision != null)
				{
					var itemState = lifeCycles.FirstOrDefault(m => m.GUID == lastItemRevision.LifeCycleStateGUID);

				    // Composite keys keep item and revision rows distinct even for the same
				    // revision: item I1 with latest revision R2 gives
				    // "Type=Item|ItemGuid=I1|RevisionGuid=R2" here and
				    // "Type=Revision|ItemGuid=I1|RevisionGuid=R2" for its revision row. A revision
				    // counts as downloadable when its ReleaseDate differs from DateTime.MinValue.
				    var itemViewModel = new VaultItemsRevisionsViewModel
				                            {
				                                GUID =
				                                    "Type=Item|ItemGuid=" + item.GUID + "|RevisionGuid=" +
				                                    lastItemRevision.GUID,
				                                HRID = item.HRID,
				                                ParentGUID = String.Empty,
				                                RevisionID = lastItemRevision.RevisionId,
				                                RevisionGUID = lastItemRevision.GUID,
				                                State = itemState != null ? itemState.HRID : String.Empty,
				                                StateColor =
				                                    itemState != null
				                                        ? ShellUtils.GetRevisionStateTrueColor(itemState.Color)
				                                        : String.Empty,
				                                CanDownloadRevision = lastItemRevision.ReleaseDate != DateTime.MinValue,
				                                Description = lastItemRevision.Description,
				                                Comment = lastItemRevision.Comment,
				                                ContentTypeGUID = item.ContentTypeGUID
				                            };
					model.Add(itemViewModel);

				    // Every revision, the latest included, is listed under the item row in
				    // ascending CreatedAt order. An unknown state shows as "Error" here but as
				    // empty on the item row, and StateColor is filled only on item rows.
				    foreach (VaultItemRevision rev in item.Revisions.OrderBy(r => r.CreatedAt))
				    {
				        var revState = lifeCycles.FirstOrDefault(m => m.GUID == rev.LifeCycleStateGUID);

				        var revisionViewModel = new VaultItemsRevisionsViewModel
				                             {
				                                 GUID =
				                                     "Type=Revision|ItemGuid=" + item.GUID + "|RevisionGuid=" + rev.GUID,
				                                 HRID = rev.HRID,
				                                 ParentGUID = itemViewModel.GUID,
				                                 RevisionID = rev.RevisionId,
				                                 RevisionGUID = rev.GUID,
				                                 State = revState != null ? revState.HRID : "Error",
				                                 CanDownloadRevision = rev.ReleaseDate != DateTime.MinValue,
				                                 Description = rev.Description,
				                                 Comment = rev.Comment,
				                                 ContentTypeGUID = rev.ContentTypeGUID
				                             };
				        model.Add(revisionViewModel);
				    }
				}
			}
            return model;
		}

	    public void CreateTreeListNodesRecursive(MVCxTreeListNodeCollection nodesCollection)
	    {
	        // ParentGUID is used as the GUID of the folder to list; without it or without a
	        // repository nothing is added.
	        if (String.IsNullOrEmpty(ParentGUID) || vaultRepository == null)
	        {
	            return;
	        }
            
            VaultItemList items = vaultRepository.ItemListFromFolder(ParentGUID, String.Empty);
            
	        foreach(VaultItem item in items)
	        {
	            var itemNode = nodesCollection.Add();
	            itemNode.KeyObject = item.GUID;
	            itemNode["HRID"] = item.HRID;
	            itemNode["ParentGUID"] = String.Empty;
	            itemNode["RevisionId"] = String.Empty;
	            itemNode["State"] = String.Empty;
                itemNode["Description"] = item.Description;
                itemNode["Comment"] = String.Empty;
	            itemNode["ContentTypeGUID"] = item.ContentTypeGUID;
	            // Item nodes start expanded so their revision child nodes are visible.
	            itemNode.Expanded = true;
                
                // Single quotes in the GUID are doubled inside the filter string, so a value A'B
                // becomes ITEMGUID='A''B'.
                var itemRevisions = vaultRepository.ItemRevisions(string.Format("ITEMGUID='{0}'", (item.GUID ?? String.Empty).Replace("'", "''")));
	            foreach (var rev in itemRevisions)
	            {
	                var revisionNode = itemNode.ChildNodes.Add();
	                revisionNode.KeyObject = rev.GUID;
	                revisionNode["HRID"] = rev.HRID;
                    revisionNode["ParentGUID"] = item.GUID;
                    revisionNode["RevisionId"] = rev.RevisionId;
                    // Each revision's state is resolved with its own repository call.
                    revisionNode["State"] = vaultRepository.GetLifeCycleStateByGuid(rev.LifeCycleStateGUID).HRID;
                    revisionNode["Description"] = rev.Description;
                    revisionNode["Comment"] = rev.Comment;
                    revisionNode["ContentTypeGUID"] = rev.ContentTypeGUID;
	            }
	        }
	    }
	}
}
