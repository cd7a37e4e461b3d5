/*
 * Serves the vault explorer's pages and AJAX endpoints. It returns partial views for the folder
 * tree, the items/revisions list, single item or revision tabs, search, sharing and plugin panes,
 * and JSON actions that create, edit and delete folders, items and revisions. Most actions read
 * the client's location hash, shaped like Type/Guid with an optional /Full, and send it to the
 * matching view or lookup. Per-user state lives in the session: the folder list cached through
 * SessionManager, a dictionary of items/revisions models keyed by folder and content type, and
 * plugin data that Explorer clears on each fresh load. Every folder change clears the cached
 * folder list so the next lookup reloads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.Web;
using Melnotro.DxpAppServer.Shell.Filters;
using VaultExplorer.Classes;
using VaultExplorer.Configuration;
using VaultExplorer.Models;
using VaultExplorer.ViewModel;

namespace VaultExplorer.Controllers
{
	[VaultAuthorizeAttribute]
	[CheckBrowser]
	public class ExplorerController : Controller
	{
		private IVaultRepository _vaultRepository;
        private ISearchRepository _searchRepository;

		/// <summary>
		/// Both repositories come in through the constructor and are used by every action; the
		/// controller keeps no other state of its own.
		/// </summary>
		public ExplorerController(IVaultRepository vaultRepository, ISearchRepository searchRepository)
		{
			_vaultRepository = vaultRepository;
		    _searchRepository = searchRepository;
		}

		public ActionResult Index()
		{
			return View("Index");
		}

		public ActionResult Explorer(string ContentTypeGuid)
		{
			// A fresh explorer load drops the cached folder list and per-plugin session data, so
			// the new view reads current data instead of reusing an earlier visit's state.
			SessionManager.ClearVaultFolderList();
			ClearPluginsSessionCache();
			// The content type GUID string itself is the partial view's model.
			return PartialView("_Explorer", ContentTypeGuid);
		}

	    public ActionResult ContentLoader(bool? firstLoad, string hash)
		{
		    // On first load nothing is put in ViewBag, so the partial view renders with no view,
		    // type or guid set.
		    if (firstLoad == null || firstLoad == false)
		    {
		        if (!string.IsNullOrEmpty(hash))
		        {
                    // The hash keeps its leading character, which Substring(1) drops. For example,
                    // "#Item/123/Full" splits into ["Item","123","Full"] and selects the
                    // SingleItem view.
                    var subArr = hash.Substring(1).Split('/');
		            if (subArr.Length >= 2)
		            {
		                ViewBag.Type = subArr[0];
                        ViewBag.Guid = subArr[1];

                        // Only a three-part hash ending in "Full" picks a full single view. A
                        // two-part hash such as "#Folder/abc" sets no View and only updates the
                        // last-folder cookie below.
                        if(subArr.Length == 3 && subArr[0] == "Item" && subArr[2] == "Full")
				        {
				            ViewBag.View = "SingleItem";	
				        }
				        else if (subArr.Length == 3 && subArr[0] == "Revision" && subArr[2] == "Full")
				        {
				            ViewBag.View = "SingleRevision";
				        }
                        else
				        {
				            // Whichever kind of entity the hash names, the cookie records the
				            // folder that holds it, kept for 30 days. For an item or revision,
				            // that folder comes from the repository, and no cookie is written when
				            // the lookup returns null.
				            if (ViewBag.Type == "Folder")
				            {
				                var cookie = new HttpCookie(ExplorerCookies.LastFolderGuid, ViewBag.Guid)
				                {
				                    Expires = DateTime.Now.AddDays(30)
				                };

				                Response.Cookies.Add(cookie);
				            }
				            else if (ViewBag.Type == "Item")
				            {
				                VaultItem vaultItem = _vaultRepository.GetItemByGuid(ViewBag.Guid);
				                if (vaultItem != null)
				                {
				                    var cookie = new HttpCookie(ExplorerCookies.LastFolderGuid, vaultItem.FolderGUID)
				                    {
				                        Expires = DateTime.Now.AddDays(30)
				                    };

				                    Response.Cookies.Add(cookie);
				                }
				            }
                            else if (ViewBag.Type == "Revision")
				            {
				                VaultItemRevision vaultItemRevision = _vaultRepository.GetItemRevisionByGuid(ViewBag.Guid);
				                if (vaultItemRevision != null)
				                {
				                    var cookie = new HttpCookie(ExplorerCookies.LastFolderGuid, vaultItemRevision.FolderGUID)
				                    {
				                        Expires = DateTime.Now.AddDays(30)
				                    };

				                    Response.Cookies.Add(cookie);
				                }
				            }
				        }
		            }
		        }
		        else
		        {
				    // An empty hash falls back to the default view. A non-empty hash with fewer
				    // than two parts leaves View unset.
				    ViewBag.View = "Default";
		        }
		    }

			return PartialView("_ContentLoaderCP");
		}

        /// <summary>
        /// Throws on an empty guid rather than returning an error view. The single item and single
        /// revision actions share one view and differ only in which factory builds the model.
        /// </summary>
        public ActionResult SingleItem(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                throw new Exception("Item Guid is empty!");
            }

            var viewModel = SingleRevisionViewModel.CreateByItemGuid(guid, _vaultRepository);
            return PartialView("_SingleRevisionTab", viewModel);
        }

        public ActionResult SingleRevision(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                throw new Exception("Revision Guid is empty!");
            }

            var viewModel = SingleRevisionViewModel.CreateByRevisionGuid(guid, _vaultRepository);
            return PartialView("_SingleRevisionTab", viewModel);
        }

		public ActionResult VaultFolders()
		{
			return PartialView("_VaultFolders", new VaultViewModel(_vaultRepository));
		}

		public ActionResult VaultFoldersFirstLoad()
		{
			return PartialView("_VaultFoldersCallbackPanel");
		}

		public ActionResult VaultFoldersCallbackPanel()
		{
			return PartialView("_VaultFoldersCallbackPanel", new VaultViewModel(_vaultRepository));
		}

		[HttpPost]
        public JsonResult GetEntityNameByHash(string hash)
        {
            string name = string.Empty;

            try
			{
				// Unlike ContentLoader, this action splits the hash as given and drops no leading
				// character, so "Folder/abc" yields guid "abc". A null hash throws inside the try,
				// and the client gets success=false with the exception text.
				var part = hash.Split('/');

				if (part.Length < 2)
					throw new Exception("Invalid hash length");

				var guid = part[1];
				switch (part[0])
				{
                    case "Folder" :
                        // Folder names come from the session-cached folder list. An unknown folder
                        // guid still returns success with an empty name.
                        var list = SessionManager.GetVaultFolderList(_vaultRepository);
                        var vaultFolder = list.FirstOrDefault(m => m.GUID == guid);
                        if (vaultFolder != null)
                        {
                            name = vaultFolder.HRID;
					    }
                        break;
                    case "Item" :
                        // Item, revision and search hashes are not looked up; the hash itself is
                        // returned as their name.
                        name = hash;
                        break;
                    case "Revision" :
                        name = hash;
                        break;
                    case "Search" :
                        name = hash;
                        break;
					default:
						throw new Exception("Invalid hash");
				}
			}
			catch (Exception ex)
			{
                return Json(new { success = false, message = ex.Message });
			}

			return Json(new { success = true, hash = hash, name = name });
        }

		public ActionResult CreateFolderPopupControl()
		{
			var viewModel = VaultFoldersViewModel.Create(_vaultRepository);
			// Request.Params combines query string, form, cookie and server values. A missing
			// FolderGUID becomes an empty parent guid.
			viewModel.ParentFolderGuid = !string.IsNullOrEmpty(Request.Params["FolderGUID"])
											? Request.Params["FolderGUID"]
											: string.Empty;
			return PartialView("_CreateFolder", viewModel);
		}

		[HttpPost]
		public JsonResult CreateFolder(VaultFoldersViewModel viewModel)
		{
			try
			{
				var folderGuid = _vaultRepository.CreateFolder(viewModel.Hrid, viewModel.Description,
															   viewModel.FolderTypeGUID, viewModel.ParentFolderGuid,
															   viewModel.ItemNamingScheme);
				// The folder tree is cached per session, so it is cleared after each change;
				// otherwise GetEntityNameByHash and the tree would keep showing the old folders.
				SessionManager.ClearVaultFolderList();
				return Json(new { result = "Ok", message = "Folder was updated successfully", guid = folderGuid }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exception)
			{
				return Json(new { result = "Error", message = exception.Message, guid = string.Empty }, JsonRequestBehavior.AllowGet);
			}
		}

		public ActionResult EditFolderPopupControl()
		{
			// A missing FolderGUID passes an empty string to the view model factory.
			var folderGuid = !string.IsNullOrEmpty(Request.Params["FolderGUID"])
							? Request.Params["FolderGUID"]
							: string.Empty;

			var viewModel = VaultFoldersViewModel.Create(folderGuid, _vaultRepository);
			return PartialView("_EditFolder", viewModel);
		}

        [HttpPost]
        public JsonResult EditFolder(VaultFoldersViewModel viewModel)
        {
			try
			{
				_vaultRepository.UpdateFolder(viewModel.Guid, viewModel.Hrid, viewModel.Description,
															   viewModel.FolderTypeGUID, viewModel.ParentFolderGuid,
															   viewModel.ItemNamingScheme);
				SessionManager.ClearVaultFolderList();
				return Json(new { result = "Ok", message = "Folder was updated successfully", guid = viewModel.Guid }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exception)
			{
				return Json(new { result = "Error", message = exception.Message, guid = viewModel.Guid }, JsonRequestBehavior.AllowGet);
			}
        }

		[HttpPost]
		public JsonResult DeleteFolder(string guid)
		{
			try
			{
				// The parent guid is read before deleting, because the client needs it to navigate
				// afterwards. If the folder is not found, the dereference throws and the caught
				// exception becomes an Error result.
				var parentFolderGUID = _vaultRepository.GetFolderByGUID(guid).ParentFolderGUID;
				_vaultRepository.DeleteFolderByGuid(guid);
				SessionManager.ClearVaultFolderList();
				return Json(new { result = "Ok", message = "Folder was removed successfully", parentFolderGUID = parentFolderGUID }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exception)
			{
				return Json(new { result = "Error", message = exception.Message }, JsonRequestBehavior.AllowGet);
			}
		}

		[HttpPost]
		public PartialViewResult VaultItemsRevisions(string FolderGUID, string ContentTypeGUID)
		{
		    // Passing false reuses the session-cached model for this folder and content type when
		    // one exists.
		    var viewModel = GetVaultItemRevisions(FolderGUID, ContentTypeGUID, false);
		    return PartialView("_VaultItemsRevisions", viewModel);
		}

        public PartialViewResult ItemsRevisionsHead(string folderGUID, string contentTypeGUID, string hash)
        {
            if (!string.IsNullOrEmpty(hash))
            {
            	// A two-part hash such as "#Item/abc" becomes "Type=Item|ItemGuid=abc".
            	// GetSelectedItemRevision later matches these parts against each row's GUID.
            	var subArr = hash.Substring(1).Split('/');

                if (subArr.Length == 2)
                {
                    ViewBag.ItemForSelect = string.Format("Type={0}|{0}Guid={1}", subArr[0], subArr[1]);
                }
            }

            // These defaults remain when the folder guid is not found in the repository.
            ViewBag.ImageName = string.Empty;
			ViewBag.FolderHRID = "[No Name]";
			ViewBag.FolderDescription = "[No Description]";

			// The shared-with-me folder is virtual: its image, name and description come from
			// Utils constants, and the repository is never asked for it.
			if(folderGUID == Utils.SharedWithMeFolderGuid){
				ViewBag.ImageName = Utils.SharedWithMeFolderImageName;
				ViewBag.FolderHRID = Utils.SharedWithMeFolderHrid;
				ViewBag.FolderDescription = Utils.SharedWithMeFolderDescription;
			} else {
				var vaultFolder = _vaultRepository.GetFolderByGUID(folderGUID);
	            if (vaultFolder != null)
	            {
	            	ViewBag.ImageName = vaultFolder.FolderTypeGUID;
	                ViewBag.FolderHRID = vaultFolder.HRID;

	                if (!string.IsNullOrEmpty(vaultFolder.Description))
	                    ViewBag.FolderDescription = vaultFolder.Description;
	            }
			}

            // Passing true clears every cached items/revisions model in the session, so loading
            // the header always rebuilds the list for this folder and content type.
            var viewModel = GetVaultItemRevisions(folderGUID, contentTypeGUID, true);
            return PartialView("_VaultItemsRevisionsHeadCP", viewModel);
        }

		[HttpPost]
		public JsonResult DeleteItem(string Guid)
		{
			try
			{
				// Delete failures, including an empty guid, come back as success=false with the
				// exception message instead of an HTTP error.
				if (string.IsNullOrEmpty(Guid))
				{
					throw new Exception("Item Guid is empty!");
				}

				_vaultRepository.DeleteItemByGuid(Guid);
				return Json(new { success = true, message = "Item was deleted successfully" }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exception)
			{
				return Json(new { success = false, message = exception.Message });
			}
		}

		[HttpPost]
		public JsonResult DeleteRevision(string Guid)
		{
			try
			{
				if (string.IsNullOrEmpty(Guid))
				{
					throw new Exception("Revision Guid is empty!");
				}

				_vaultRepository.DeleteItemRevisionByGuid(Guid);
				return Json(new { success = true, message = "Revision was deleted successfully" }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exception)
			{
				return Json(new { success = false, message = exception.Message });
			}
		}

		[HttpPost]
        public JsonResult OpenRevision(string guid)
        {
            try
            {
                if (string.IsNullOrEmpty(guid))
                {
                    throw new Exception("Revision Guid is empty");
                }

                var revision = _vaultRepository.GetItemRevisionByGuid(guid);
                if (revision == null)
                {
                    throw new Exception(string.Format("Revision with guid = {0} not found", guid));
                }

                var url = string.Format("DXP://EDesignData:NavigateToItem_URL?Vault={0}&HRID={1}",
                                        _vaultRepository.GetVaultInfo().GUID, revision.HRID);
                
                return Json(new { success = true, url = url});
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message});
            }
        }

		[HttpPost]
		public JsonResult GetItemRevisionDownloadUrl(string revisionGuid)
		{
			string link = string.Empty;
			try
			{
				var revision = _vaultRepository.GetItemRevisionByGuid(revisionGuid);
				if (revision == null)
				{
					throw new Exception("Revision not found");
				}

				// Revisions of this one content type get a link to this controller's
				// ItemRevisionDownload action, which zips their child revisions. All others use a
				// repository-supplied URL.
				if (revision.ContentTypeGUID == "CB3C11C4-E317-11DF-B822-12313F0024A2")
				{
					link = Url.Action("ItemRevisionDownload", "Explorer", new {revisionGuid = revisionGuid});
				}
				else
				{
					link = _vaultRepository.GetItemRevisionDownloadUrl(revisionGuid);
					if(string.IsNullOrEmpty(link))
					{
					    throw new Exception("Download Url is empty");
					}

				    // The localhost in the URL is swapped through Utils, and the URL is then
				    // requested once to confirm it answers. The response is disposed at once, and
				    // any failure returns success=false with that error instead of the URL.
				    link = Utils.UrlReplaceLocalhost(link);

                    try
    			    {
        			    var req = WebRequest.Create(link);
        			    using (req.GetResponse())
        			    {
        			    }
        			}
        			catch (Exception e)
        			{
        			    return Json(new { success = false, message = e.Message});
        			}
				}
			}
			catch (Exception ex)
			{
				return Json(new { success = false, message = ex.Message });
			}

			return Json(new { success = true, url = link });
		}

	    public ActionResult ItemRevisionDownload(string revisionGuid)
		{
			var revision = _vaultRepository.GetItemRevisionByGuid(revisionGuid);
			if(revision == null)
			{
				throw new Exception("Revision not found");
			}

		    // DownloadChildRevisions writes into the memory stream. The stream is then rewound to
		    // position 0, because the File result streams from the current position and would
		    // otherwise send nothing.
		    Stream stream = new MemoryStream(); 
		    Utils.DownloadChildRevisions(stream, _vaultRepository, revisionGuid); 
		    stream.Seek(0, SeekOrigin.Begin); 
		    stream.Position = 0; 
		    // The zip's file name is the revision's HRID.
		    return File(stream, "application/zip", revision.HRID + ".zip");
		}

		public PartialViewResult PluginsPane()
		{
			// A missing RevisionGUID parameter becomes an empty string passed to the view model
			// factory.
			var revisionGuid = !string.IsNullOrEmpty(Request.Params["RevisionGUID"])
								? Request.Params["RevisionGUID"]
								: string.Empty;
			var viewModel = VaultRevisionsViewModel.Create(_vaultRepository, revisionGuid);
			return PartialView("_PluginsPaneCP", viewModel);
		}

		public PartialViewResult Plugin(string revisionGuid, string pluginName, string contentTypeGuid)
		{
			// The plugin partial view receives its arguments only through ViewBag, with no model.
			ViewBag.RevisionGuid = revisionGuid;
			ViewBag.PluginName = pluginName;
			ViewBag.ContentTypeGuid = contentTypeGuid;
			return PartialView("_PluginCP");
		}

		/// <summary>
		/// Each plugin stores session data under its own key from the bootstrapper's plugin
		/// dictionary. Those entries and the fixed aspect keys are all nulled, so the next explorer
		/// load rebuilds them.
		/// </summary>
		private void ClearPluginsSessionCache()
		{
			foreach (var plugin in App_Start.PluginAreaBootstrapper.PluginDictionary)
			{
				if (Session[plugin.Key] != null)
				{
				    Session[plugin.Key] = null;
				}
			}

			if (Session["AspectChildren"] != null)
			{
			    Session["AspectChildren"] = null;
			}

			if (Session["AspectContentPreview"] != null)
			{
			    Session["AspectContentPreview"] = null;
			}

            if (Session["AspectImagesPreview"] != null)
            {
                Session["AspectImagesPreview"] = null;
            }

			if (Session["AspectLifecycle"] != null)
			{
			    Session["AspectLifecycle"] = null;
			}

			if (Session["AspectWhereUsedViewModels"] != null)
			{
			    Session["AspectWhereUsedViewModels"] = null;
			}

			if (Session["AspectComponentPreview"] != null)
			{
			    Session["AspectComponentPreview"] = null;
			}
		}

        private IEnumerable<VaultItemsRevisionsViewModel> GetVaultItemRevisions(string folderGuid, string contentTypeGuid, bool recreate)
        {
            // All cached items/revisions models share one session dictionary. It is created lazily
            // on first use.
            var key = "VaultExplorer_VaultItemsRevisionsViewModelList";
            // The key joins both guids with no separator, e.g. folder "F1" and content type "C1"
            // give "F1C1".
            var modelKey = folderGuid + contentTypeGuid;

            if (Session[key] == null)
            {
                Session[key] = new Dictionary<string, IEnumerable<VaultItemsRevisionsViewModel>>();
            }

            var dict = (Dictionary<string, IEnumerable<VaultItemsRevisionsViewModel>>)Session[key];

            // Clearing drops the models of every folder, not just this one, so at most the freshly
            // built entry remains afterwards.
            if (recreate)
            {
                dict.Clear();
            }

            if (!dict.ContainsKey(modelKey))
            {
                dict.Add(modelKey, VaultItemsRevisionsViewModel.Create(_vaultRepository, folderGuid, contentTypeGuid));
            }

            return dict[modelKey];
        }

        public ActionResult Search(string hash)
        {
            IEnumerable<SearchViewModel> viewModel = null;

            if (!string.IsNullOrEmpty(hash))
            {
				// Only a two-part hash whose first part is "Search", such as "#Search/term", runs
				// a search. Any other hash renders the tab with a null model.
				var part = hash.Substring(1).Split('/');

				if (part.Length == 2 && part[0] == "Search")
				{
				    viewModel = SearchViewModel.Create(part[1], _searchRepository, _vaultRepository);
				}
		    }

            return PartialView("_SearchTab", viewModel);
        }

        public ActionResult Share()
        {
            var sharingObjectGuid = !string.IsNullOrEmpty(Request.Params["sharingObjectGuid"])
                            ? Request.Params["sharingObjectGuid"]
                            : string.Empty;

            var scheme = ShareViewModel.Create(sharingObjectGuid, _vaultRepository);
            return PartialView("_Share", scheme);
        }

        [HttpPost]
        public ActionResult ShareSave(string objectGuid, string objectType, int sharingLevel, Trustee[] trusteesList, bool applyToChildren)
        {
            // Save reports failures as text. Exactly an empty string counts as success.
            var errors = ShareViewModel.Save(objectGuid, objectType, sharingLevel, trusteesList, applyToChildren, _vaultRepository);

            var viewModel = new
            {
                result = errors == string.Empty,
                message = errors == string.Empty ? "Sharing settings applied successfully" : errors
            };

            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetUsersInJsonFormat(string q)
        {
            // Matching is a case-insensitive substring test done by upper-casing both sides, e.g.
            // q "ann" matches "Joanne".
            q = q.ToUpper();

            var idsAccount = (System.Web.Security.Membership.Provider as IDSMembershipProvider).GetAccountInfo();

            var selectedUsers = from user in idsAccount.Users where user.UserName.ToUpper().Contains(q) select new { id = user.UserId, name = user.UserName };

            return Json(selectedUsers, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetGroupsInJsonFormat(string q)
        {
            q = q.ToUpper();

            var groups = new List<IDSGroupWrapper>();
            var idsAccount = (System.Web.Security.Membership.Provider as IDSMembershipProvider).GetAccountInfo();
            // Each group arrives as a list of name/value pairs. First throws if a group lacks a
            // "GroupId" or "Name" entry.
            foreach (var list in idsAccount.Groups)
            {
                groups.Add(new IDSGroupWrapper()
                               {
                                   Guid = list.First(m => m.Name == "GroupId").Value,
                                   Name = list.First(m => m.Name == "Name").Value,
                               });
            }

            var selectedGroups = from gr in groups where gr.Name.ToUpper().Contains(q) select new { id = gr.Guid, name = gr.Name };

            return Json(selectedGroups, JsonRequestBehavior.AllowGet);
        }

		[HttpPost]
		public ActionResult ShareItemsToRole(string RoleGuid, string[] RevisionsGuids)
		{
		    var errors = new List<string>();

		    // A null revision list or an empty role guid skips all work and still reports success.
		    if (RevisionsGuids != null && !string.IsNullOrEmpty(RoleGuid))
		    {
				foreach (var rev in RevisionsGuids)
				{
					var revision = _vaultRepository.GetItemRevisionByGuid(rev);
					if(revision != null)
					{
					    // Sharing is set on the revision's parent item, not on the revision
					    // itself. Several revisions of one item therefore add the role only once,
					    // because the later ones find it already present.
					    var scheme = ShareViewModel.Create(revision.ItemGUID, _vaultRepository);
						var role = scheme.Trustees.FirstOrDefault(t => t.Guid == RoleGuid);
						if(role == null)
						{
						    // The role is added as a group trustee without edit rights, and the
						    // item's current sharing level is kept. Saving with applyToChildren
						    // true carries the change to the item's children.
						    scheme.Trustees.Add(new Trustee()
							{
								Guid = RoleGuid,
								CanEdit = false,
								IsGroup = 1,
								Name = string.Empty
							});

							var errorList = ShareViewModel.Save(revision.ItemGUID, "Item", scheme.SharingLevel, scheme.Trustees.ToArray(), true, _vaultRepository);
							if (!string.IsNullOrEmpty(errorList))
							{
							    // Unknown revisions and items already shared with the role are
							    // skipped silently. Only Save failures are collected, and they are
							    // joined by newlines into the message.
							    errors.Add(errorList);
							}
						}
					}
				}
		    }

		    var viewModel = new
		    {
		        result = !errors.Any(),
		        message = !errors.Any() ? "Sharing settings applied successfully" : string.Join(Environment.NewLine, errors)
		    };

		    return Json(viewModel, JsonRequestBehavior.AllowGet);
		}

        public ActionResult OpenDxpLink(string id)
        {
            // The cast to object selects the View overload that takes a model; the two-string
            // overload would treat id as a master page name.
            return View("OpenDxpLink", (object)id);
        }

        /// <summary>
        /// The row of the current items/revisions model named by ViewBag.ItemForSelect, e.g.
        /// "Type=Revision|RevisionGuid=B" names the row "Type=Revision|ItemGuid=A|RevisionGuid=B".
        /// </summary>
        public VaultItemsRevisionsViewModel GetSelectedItemRevision()
        {
            // Both values are set by ItemsRevisionsHead before its view renders. Outside that view
            // this returns null.
            var itemForSelect = ViewBag.ItemForSelect as string;
            var model = ViewData.Model as IEnumerable<VaultItemsRevisionsViewModel>;
            if (string.IsNullOrEmpty(itemForSelect) || model == null)
            {
                return null;
            }

            var parts = itemForSelect.Split('|');
            // A row matches when every part of the selector is one of the '|'-separated parts of
            // its GUID, whatever the order. Extra parts in the row are allowed.
            return model.FirstOrDefault(m => parts.All(p => m.GUID.Split('|').Contains(p)));
        }
	}
}
