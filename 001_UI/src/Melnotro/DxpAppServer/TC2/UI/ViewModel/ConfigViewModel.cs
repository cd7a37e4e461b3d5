using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.DxpAppServer.TC2.UI.Classes;
using Melnotro.NetConfiguration.Classes;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.Web;

namespace Melnotro.DxpAppServer.TC2.UI.ViewModel
{
    /// <summary>
    /// A configuration with its items and roles, each with what the next save does with it.
    /// </summary>
    public class ConfigViewModel
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public string DESCRIPTION { get; set; }
        public bool IsChanged { get; set; }
        public bool IsNew { get; set; }
        public Dictionary<CmsConfigItemWrapper, ObjectState> ConfigItems { get; set; }
        public Dictionary<CMS_CONFIGROLE, ObjectState> ConfigRoles { get; set; }

        public ConfigViewModel()
        {
            ConfigItems = new Dictionary<CmsConfigItemWrapper, ObjectState>();
            ConfigRoles = new Dictionary<CMS_CONFIGROLE, ObjectState>();
        }

        /// <summary>
        /// Every configuration of the TC2 service with its items and roles, all in state None.
        /// </summary>
        public static List<ConfigViewModel> Create()
        {
            return Load(c => true);
        }

        /// <summary>
        /// Returns null when the service has no configuration with this guid.
        /// </summary>
        public static ConfigViewModel LoadByGUID(string guid)
        {
            return Load(c => c.GUID == guid).FirstOrDefault();
        }

        /// <summary>
        /// Loads only the configurations that match, each with its items and roles.
        /// </summary>
        private static List<ConfigViewModel> Load(Func<CMS_CONFIG, bool> match)
        {
            var service = new TC2WebService(AppsServerConfigWrapper.Instance.TC2ServiceUrl);
            var sessionID = IDSUtils.CurrentUser().SessionID;
            var vaultService = new VaultClient(new Uri(AppsServerConfigWrapper.Instance.VaultServiceUrl));
            vaultService.Login(sessionID);

            return service.GetConfigurations(sessionID).Where(match).Select(c => Load(service, sessionID, vaultService, c)).ToList();
        }

        private static ConfigViewModel Load(TC2WebService service, string sessionID, VaultClient vaultService, CMS_CONFIG config)
        {
            var model = new ConfigViewModel { GUID = config.GUID, HRID = config.HRID, DESCRIPTION = config.DESCRIPTION };

            foreach (var item in service.GetConfigurationItems(sessionID, config.GUID))
            {
                // The comment is the revision's, as AddConfigItemsToConf takes it.
                var revision = vaultService.GetItemRevisionByGuid(item.VAULTREVISIONGUID);
                model.ConfigItems.Add(new CmsConfigItemWrapper { ConfigItem = item, Comment = revision != null ? revision.Comment : null }, ObjectState.None);
            }

            foreach (var role in service.GetConfigurationRoles(sessionID, config.GUID))
            {
                model.ConfigRoles.Add(role, ObjectState.None);
            }

            return model;
        }
    }
}
