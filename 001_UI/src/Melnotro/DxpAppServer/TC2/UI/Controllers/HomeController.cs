/*
 * Serves the configuration editor pages. Its actions render partial views or answer AJAX calls
 * with JSON, and they edit a per-user ConfigViewModel held by SessionManager until that model is
 * saved or cancelled. The items and roles of a configuration live in dictionaries that map each
 * entry to an ObjectState, so edits are recorded as Insert, Delete or None marks rather than sent
 * at once. SaveConfiguration replays those marks against TC2WebService and then drops the session
 * copy; CancelEditingConfiguration and RemoveConfiguration also drop it. Vault lookups and TC2
 * service calls both use the current user's session ID.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Melnotro.DxpAppServer.Shell.Filters;
using Melnotro.Sdk.DxpAppServer.Web;
using Melnotro.DxpAppServer.TC2.UI.Classes;
using Melnotro.DxpAppServer.TC2.UI.ViewModel;

namespace Melnotro.DxpAppServer.TC2.UI.Controllers
{
    [VaultAuthorize]
    [CheckBrowser]
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View("Index");
        }

        [HttpPost]
        public PartialViewResult GetConfigurations()
        {
            // Lists every configuration in the session list, including ones added by
            // CreateConfiguration that have not been saved yet.
            return PartialView("_AccordionCP", SessionManager.GetConfigViewModels());
        }

        /// <summary>
        /// Changes only the session copy; the new HRID and description reach the service when
        /// SaveConfiguration runs. Any failure, including a null lookup turned into an exception
        /// here, returns success false with no message. The method has no HttpPost attribute, so it
        /// also answers other verbs.
        /// </summary>
        public JsonResult EditConf(string guid, string hrid, string description)
        {
            try
            {
                var configViewModel = SessionManager.GetConfigViewModelByGuid(guid);
                if (configViewModel == null)
                {
                    throw new Exception("Configuration not found!");
                }

                configViewModel.HRID = hrid;
                configViewModel.DESCRIPTION = description;
                configViewModel.IsChanged = true;
            }
            catch
            {
                return Json(new { success = false, guid });
            }

            return Json(new { success = true, guid });
        }

        /// <summary>
        /// Adds Vault revisions, passed as a comma-separated GUID list, to a session configuration.
        /// A revision not yet present becomes a new CMS_CONFIGITEM built from the revision and its
        /// parent item, stored as Insert. A revision already present but marked Delete goes back to
        /// None. Revisions handled before a failing one keep their changes in the session, even
        /// though the reply reports failure.
        /// </summary>
        [HttpPost]
        public JsonResult AddConfigItemsToConf(string confGuid, string revisionGuids)
        {
            ConfigViewModel configViewModel = null;

            try
            {
                configViewModel = SessionManager.GetConfigViewModelByGuid(confGuid);
            }
            catch
            {
                return Json(new { success = false, message= "Configuration not found", guid = confGuid });
            }

            try
            {
                // Login with the current user's session ID comes before any revision or item
                // lookup on this client.
                var vaultService =
                    new Sdk.DxpAppServer.VaultClient(
                        new Uri(
                            NetConfiguration.Classes.AppsServerConfigWrapper.Instance.VaultServiceUrl));
                vaultService.Login(Sdk.DxpAppServer.Web.IDSUtils.CurrentUser().SessionID);

                // Split does not trim: "A, B" yields "A" and " B", and both are passed on
                // unchanged.
                var revisions = revisionGuids.Split(',');

                foreach (var revisionGuid in revisions)
                {
                    var revision = vaultService.GetItemRevisionByGuid(revisionGuid);
                    // The list is searched afresh on each pass. A GUID repeated in the list
                    // therefore finds the entry added by its first occurrence and is not added
                    // twice.
                    var configItems = configViewModel.ConfigItems.ToList();
                    var configItem = configItems.FirstOrDefault(m => m.Key.ConfigItem.VAULTREVISIONGUID == revisionGuid);

                    // FirstOrDefault on a dictionary returns a default KeyValuePair when nothing
                    // matches, so a null Key means the revision is not in the configuration.
                    if (configItem.Key == null)
                    {
                        var item = new CMS_CONFIGITEM();
                        var parentItem = vaultService.GetItemByGuid(revision.ItemGUID);
                        // The item type is taken from the parent item's content type, not from the
                        // revision's.
                        item.ITEMTYPE = parentItem.ContentTypeGUID;
                        item.VAULTREVISIONGUID = revision.GUID;
                        item.VAULTREVISIONHRID = revision.HRID;
                        item.DESCRIPTION = revision.Description;
                        item.CONFIGGUID = confGuid;


                        var confItem = new CmsConfigItemWrapper
                                           {
                                               ConfigItem = item,
                                               Comment = revision.Comment
                                           };

                        configViewModel.ConfigItems.Add(confItem, ObjectState.Insert);
                        configViewModel.IsChanged = true;
                    }
                    else if (configItem.Value == ObjectState.Delete)
                    {
                        // A revision removed and then added again is un-marked rather than
                        // duplicated; IsChanged is left as it was.
                        configViewModel.ConfigItems[configItem.Key] = ObjectState.None;
                    }

                    // When the revision has this content type GUID, every other item whose
                    // ITEMTYPE equals it is taken out, leaving one live item of that type. This
                    // pass runs whether the revision was just added, restored or already present.
                    if (revision.ContentTypeGUID == "777CFFF9-196A-4223-8E9D-5ADC4DAEDD79")
                    {
                        // ToList copies the entries first, so the loop below can change and remove
                        // dictionary entries without breaking its own enumeration.
                        var bomItems =
                            configViewModel.ConfigItems.ToList().Where(
                                m =>
                                m.Key.ConfigItem.ITEMTYPE == "777CFFF9-196A-4223-8E9D-5ADC4DAEDD79"
                                && m.Key.ConfigItem.VAULTREVISIONGUID != revisionGuid);

                        foreach (var item in bomItems)
                        {
                            // None entries are marked Delete for SaveConfiguration to act on.
                            // Insert entries are dropped from the dictionary. Entries already
                            // marked Delete are left alone.
                            if (item.Value == ObjectState.None)
                                configViewModel.ConfigItems[item.Key] = ObjectState.Delete;
                            else if (item.Value == ObjectState.Insert)
                                configViewModel.ConfigItems.Remove(item.Key);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, guid = confGuid });
            }

            return Json(new { success = true, guid = confGuid });
        }

        /// <summary>
        /// Toggles the IsRequired attribute of one config item, matched by the wrapper's Guid
        /// rather than by VAULTREVISIONGUID. Without the attribute, the first call creates it as
        /// "1" (true), the next sets "0" (false), and the one after sets "1" again. When no item
        /// matches, nothing changes and the reply still reports success with isRequired false.
        /// </summary>
        [HttpPost]
        public JsonResult ChangeConfigItemsRequiredParam(string confGuid, string revisionGuid)
        {
            var isRequired = false;

            try
            {
                ConfigViewModel configViewModel;

                try
                {
                    configViewModel = SessionManager.GetConfigViewModelByGuid(confGuid);
                }
                catch
                {
                    return Json(new { success = false, message = "Configuration not found", guid = confGuid });
                }

                var configItems = configViewModel.ConfigItems.Keys;
                var configItem = configItems.FirstOrDefault(m => m.Guid == revisionGuid);

                if (configItem != null && configItem.ConfigItem != null)
                {
                    CMS_CONFIGITEMATTRIBUTE isRequiredParam = null;
                    if (configItem.ConfigItem.Attributes != null)
                    {
                        isRequiredParam =
                            configItem.ConfigItem.Attributes.FirstOrDefault(m => m.NAME == "IsRequired");
                    }

                    if (isRequiredParam == null)
                    {
                        isRequiredParam = new CMS_CONFIGITEMATTRIBUTE
                                              {
                                                  GUID = Guid.NewGuid().ToString().ToUpper(),
                                                  CONFIGITEMGUID = configItem.ConfigItem.GUID,
                                                  NAME = "IsRequired",
                                                  ATTRVALUE = "1"
                                              };

                        // Attributes is an array, so a new array is built with the attribute
                        // appended; the attribute's own GUID is upper-cased.
                        if (configItem.ConfigItem.Attributes == null)
                        {
                            configItem.ConfigItem.Attributes = new[] { isRequiredParam };
                        }
                        else
                        {
                            configItem.ConfigItem.Attributes = configItem.ConfigItem.Attributes.Concat(
                                new[] { isRequiredParam }).ToArray();
                        }
                    }
                    else
                    {
                        isRequiredParam.ATTRVALUE = isRequiredParam.ATTRVALUE == "1" ? "0" : "1";
                    }

                    // The returned flag is the value after the toggle.
                    isRequired = isRequiredParam.ATTRVALUE == "1";

                    configViewModel.IsChanged = true;
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, guid = confGuid });
            }

            return Json(new { success = true, guid = confGuid, confItemGuid = revisionGuid, isRequired });
        }

        /// <summary>
        /// Uses the same marks as items. An unknown role GUID is added as Insert, a role marked
        /// Delete goes back to None, and a role already Insert or None is left unchanged. There is
        /// no HttpPost attribute, so GET requests reach it too.
        /// </summary>
        public JsonResult AddRoleToConf(string confGuid, string roleGuid)
        {
            ConfigViewModel configViewModel = null;

            try
            {
                configViewModel = SessionManager.GetConfigViewModelByGuid(confGuid);
            }
            catch
            {
                return Json(new { success = false, message = "Configuration not found", guid = confGuid });
            }

            try
            {
                var configRoles = configViewModel.ConfigRoles;
                var configItem = configRoles.FirstOrDefault(m => m.Key.ROLEGUID == roleGuid);

                if (configItem.Key == null)
                {
                    var item = new CMS_CONFIGROLE
                                   {
                                       CONFIGGUID = confGuid,
                                       ROLEGUID = roleGuid,
                                   };

                    configViewModel.ConfigRoles.Add(item, ObjectState.Insert);
                    configViewModel.IsChanged = true;
                }
                else if (configItem.Value == ObjectState.Delete)
                {
                    configViewModel.ConfigRoles[configItem.Key] = ObjectState.None;
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, guid = confGuid });
            }

            return Json(new { success = true, guid = confGuid });
        }

        /// <summary>
        /// An Insert role is taken out of the dictionary, so SaveConfiguration will not add it. A
        /// None role is marked Delete, and a Delete role stays as it is.
        /// </summary>
        public JsonResult RemoveRoleFromConf(string confGuid, string roleGuid)
        {
            ConfigViewModel configViewModel = null;

            try
            {
                configViewModel = SessionManager.GetConfigViewModelByGuid(confGuid);
            }
            catch
            {
                return Json(new { success = false, message = "Configuration not found", guid = confGuid });
            }

            try
            {
                var configRoles = configViewModel.ConfigRoles;
                var configItem = configRoles.FirstOrDefault(m => m.Key.ROLEGUID == roleGuid);

                if (configItem.Key != null)
                {
                    if (configItem.Value == ObjectState.Insert)
                    {
                        configViewModel.ConfigRoles.Remove(configItem.Key);
                    }
                    else if (configItem.Value == ObjectState.None)
                    {
                        configViewModel.ConfigRoles[configItem.Key] = ObjectState.Delete;
                        configViewModel.IsChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, guid = confGuid });
            }

            return Json(new { success = true, guid = confGuid });
        }

        /// <summary>
        /// Unlike roles, the item is marked Delete whatever its current mark, Insert included.
        /// SaveConfiguration deletes it only if the service already holds that revision, so an item
        /// that was never stored is simply not written.
        /// </summary>
        [HttpPost]
        public JsonResult RemoveConfigItemFromConf(string confGuid, string revisionGuid)
        {
            ConfigViewModel configViewModel = null;

            try
            {
                configViewModel = SessionManager.GetConfigViewModelByGuid(confGuid);
            }
            catch
            {
                return Json(new { success = false, message = "Configuration not found", guid = confGuid });
            }

            try
            {
                var configItems = configViewModel.ConfigItems;
                // Items are matched by VAULTREVISIONGUID, and only the first match is marked.
                var configItem = configItems.FirstOrDefault(m => m.Key.ConfigItem.VAULTREVISIONGUID == revisionGuid);

                if (configItem.Key != null)
                {
                    configViewModel.ConfigItems[configItem.Key] = ObjectState.Delete;
                    configViewModel.IsChanged = true;
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, guid = confGuid });
            }

            return Json(new { success = true, guid = confGuid });
        }

        [HttpPost]
        public PartialViewResult RefreshConfiguration(string guid)
        {
            // Renders one configuration's item panel from the session copy.
            return PartialView("_ConfigurationItemCP", SessionManager.GetConfigViewModelByGuid(guid));
        }

        public PartialViewResult CreateConfigurationPopupControl()
        {
            // The create dialog starts from an empty form model.
            return PartialView("_CreateConfiguration", new ConfigurationCreateEditViewModel());
        }

        public PartialViewResult EditConfigurationPopupControl(string guid)
        {
            // Fills the edit form from the session copy, not from the service.
            var configViewModel = SessionManager.GetConfigViewModelByGuid(guid);

            return PartialView("_EditConfiguration", new ConfigurationCreateEditViewModel
                                                          {
                                                              GUID = configViewModel.GUID,
                                                              HRID = configViewModel.HRID,
                                                              DESCRIPTION = configViewModel.DESCRIPTION
                                                          });
        }

        /// <summary>
        /// Creates the configuration only in the session list, with a new GUID and IsNew set. On
        /// its first save, SaveConfiguration finds no match on the service and calls
        /// AddConfiguration. Guid.ToString() gives the lowercase hyphenated form. A validation
        /// failure and an exception both return success false with a message.
        /// </summary>
        [HttpPost]
        public JsonResult CreateConfiguration(ConfigurationCreateEditViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var configItem = new ConfigViewModel
                                         {
                                             GUID = Guid.NewGuid().ToString(),
                                             HRID = viewModel.HRID,
                                             DESCRIPTION = viewModel.DESCRIPTION,
                                             IsNew = true
                                         };

                    var configViewModels = SessionManager.GetConfigViewModels();
                    configViewModels.Add(configItem);

                    return Json(new { success = true, guid = configItem.GUID });
                }
                else
                {
                    return Json(new { success = false, message = "Model error. Please check all fields" });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }

        public ActionResult GetVaultExplorer()
        {
            // Request.Params merges query string, form, cookies and server variables. A missing or
            // empty value becomes String.Empty, which is passed as the partial view's model.
            var contentTypeGuid = !String.IsNullOrEmpty(Request.Params["contentTypeGUID"])
                                      ? Request.Params["contentTypeGUID"]
                                      : String.Empty;

            return PartialView("_GetVaultExplorer", contentTypeGuid);
        }

        public ActionResult GetVaultExplorerLight()
        {
            // Uses the same parameter lookup as GetVaultExplorer but renders the lighter partial.
            var contentTypeGuid = !String.IsNullOrEmpty(Request.Params["contentTypeGUID"])
                                      ? Request.Params["contentTypeGUID"]
                                      : String.Empty;

            return PartialView("_GetVaultExplorerLight", contentTypeGuid);
        }

        /// <summary>
        /// Deletes the configuration on the service if one with this GUID is listed there. The
        /// session copy is dropped either way, so an unsaved configuration disappears from the
        /// session only. Replies use a status field, "Ok" or the exception message, unlike the
        /// success flag of the editing actions.
        /// </summary>
        [HttpPost]
        public JsonResult RemoveConfiguration(string guid)
        {
            try
            {
                var service = new TC2WebService(NetConfiguration.Classes.AppsServerConfigWrapper.Instance.TC2ServiceUrl);
                var sessionID = Sdk.DxpAppServer.Web.IDSUtils.CurrentUser().SessionID;

                foreach (var config in service.GetConfigurations(sessionID))
                {
                    if (config.GUID == guid)
                    {
                        service.DeleteConfiguration(sessionID, config);
                        // Only the first configuration with this GUID is deleted.
                        break;
                    }
                }

                SessionManager.RemoveConfigViewModel(guid);
                return Json(new { status = "Ok" });
            }
            catch (Exception ex)
            {
                return Json(new { status = ex.Message });
            }
        }

        /// <summary>
        /// Writes the session copy to the service in a fixed order: header, items, roles. It then
        /// removes the session copy and returns the service's warnings. The header is added when
        /// the service has no configuration with this GUID and updated otherwise. An exception
        /// stops the sequence where it occurs, and service calls already made stay done. Errors
        /// come back with status "Error" and the message in the warnings field.
        /// </summary>
        [HttpPost]
        public JsonResult SaveConfiguration(string guid)
        {
            try
            {
                var configViewModel = SessionManager.GetConfigViewModelByGuid(guid);
                if (configViewModel == null)
                {
                    throw new Exception("Configuration not found!");
                }

                var service = new TC2WebService(NetConfiguration.Classes.AppsServerConfigWrapper.Instance.TC2ServiceUrl);
                var sessionID = Sdk.DxpAppServer.Web.IDSUtils.CurrentUser().SessionID;

                var configs = service.GetConfigurations(sessionID);
                var config = configs.FirstOrDefault(c => c.GUID == guid);

                if (config == null)
                {
                    config = new CMS_CONFIG();
                    config.GUID = configViewModel.GUID;
                    config.HRID = configViewModel.HRID;
                    config.DESCRIPTION = configViewModel.DESCRIPTION;
                    service.AddConfiguration(sessionID, config);
                }
                else
                {
                    config.HRID = configViewModel.HRID;
                    config.DESCRIPTION = configViewModel.DESCRIPTION;
                    service.UpdateConfiguration(sessionID, config);
                }

                // The service's current items are read once, after the header exists, and are
                // compared by VAULTREVISIONGUID.
                var cItems = service.GetConfigurationItems(sessionID, guid).ToList();

                // Delete entries are sent only for revisions the service holds. Every other entry,
                // None as well as Insert, is updated when the service holds the revision and added
                // when it does not.
                foreach (var item in configViewModel.ConfigItems)
                {
                    if (item.Value == ObjectState.Delete)
                    {
                        if (cItems.Exists(m => m.VAULTREVISIONGUID == item.Key.ConfigItem.VAULTREVISIONGUID))
                        {
                            service.DeleteConfigurationItem(sessionID, item.Key.ConfigItem);
                        }
                    }
                    else
                    {
                        if (cItems.Exists(m => m.VAULTREVISIONGUID == item.Key.ConfigItem.VAULTREVISIONGUID))
                        {
                            service.UpdateConfigurationItem(sessionID, item.Key.ConfigItem);
                        }
                        else
                        {
                            service.AddConfigurationItem(sessionID, item.Key.ConfigItem);
                        }
                    }
                }

                var cRoles = service.GetConfigurationRoles(sessionID, guid).ToList();

                // Roles are compared by ROLEGUID. Unlike items, only Delete and Insert entries
                // cause calls, so None roles are skipped. An Insert for a role the service already
                // has is ignored.
                foreach (var item in configViewModel.ConfigRoles)
                {
                    switch (item.Value)
                    {
                        case ObjectState.Delete:
                            if (cRoles.Exists(m => m.ROLEGUID == item.Key.ROLEGUID))
                            {
                                service.DeleteConfigurationRole(sessionID, item.Key);
                            }
                            break;
                        case ObjectState.Insert:
                            if (!cRoles.Exists(m => m.ROLEGUID == item.Key.ROLEGUID))
                            {
                                service.AddConfigurationRole(sessionID, item.Key);
                            }
                            break;
                    }
                }

                // The session copy is dropped before the warnings are fetched, so a failure there
                // still discards the edits even though the reply says Error.
                SessionManager.RemoveConfigViewModel(guid);

                var warnings = service.GetWarningsForConfiguration(sessionID, guid);

                // Warnings are joined with newlines, and an empty warning list gives an empty
                // string.
                return Json(new { status = "Ok", guid, warnings = string.Join("\n", warnings) });
            }
            catch (Exception ex)
            {
                return Json(new { status = "Error", guid, warnings = ex.Message });
            }
        }    

        /// <summary>
        /// Discards the session edits and reports isnew true when the service has no configuration
        /// with this GUID, as with one made by CreateConfiguration and never saved. If a service
        /// call throws first, the session copy is kept.
        /// </summary>
        [HttpPost]
        public JsonResult CancelEditingConfiguration(string guid)
        {
            try
            {
                bool isNew = false;
                var service = new TC2WebService(NetConfiguration.Classes.AppsServerConfigWrapper.Instance.TC2ServiceUrl);
                var sessionID = Sdk.DxpAppServer.Web.IDSUtils.CurrentUser().SessionID;

                var configs = service.GetConfigurations(sessionID);
                var config = configs.Where(c => c.GUID == guid).FirstOrDefault();

                if (config == null)
                {
                    isNew = true;
                }

                SessionManager.RemoveConfigViewModel(guid);

                return Json(new { success = true, isnew = isNew });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, guid, message = ex.Message });
            }
        }

        public PartialViewResult AddVaultRole()
        {
            var roleViewModel = new RoleViewModel();
            // Renders the add-role dialog with an empty RoleViewModel.
            return PartialView("_AddVaultRole", roleViewModel);
        }
    }
}
