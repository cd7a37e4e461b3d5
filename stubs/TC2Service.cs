// Stand-in for the maker's TC2 configuration service: an ASMX web service (namespace http://tempuri.org/)
// keeping configurations, their items (with attributes) and roles in memory, seeded from stubs/seed/tc2.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using DxpServerSDK;

namespace Melnotro.DxpAppServer.Service.ConfigStore
{
    public class CMS_CONFIG
    {
        public string GUID { get; set; }
        public string HRID { get; set; }
        public string DESCRIPTION { get; set; }
    }

    public class CMS_CONFIGITEMATTRIBUTE
    {
        public string GUID { get; set; }
        public string CONFIGITEMGUID { get; set; }
        public string NAME { get; set; }
        public string ATTRVALUE { get; set; }
    }

    public class CMS_CONFIGITEM
    {
        public string GUID { get; set; }
        public string CONFIGGUID { get; set; }
        public string ITEMTYPE { get; set; }
        public string VAULTREVISIONGUID { get; set; }
        public string VAULTREVISIONHRID { get; set; }
        public string DESCRIPTION { get; set; }
        public CMS_CONFIGITEMATTRIBUTE[] Attributes { get; set; }
    }

    public class CMS_CONFIGROLE
    {
        public string GUID { get; set; }
        public string CONFIGGUID { get; set; }
        public string ROLEGUID { get; set; }
    }

    public class TC2Seed
    {
        public List<CMS_CONFIG> Configs { get; set; }
        public List<CMS_CONFIGITEM> Items { get; set; }
        public List<CMS_CONFIGROLE> Roles { get; set; }
    }

    [WebService(Namespace = "http://tempuri.org/")]
    public class TC2WebService : WebService
    {
        private static readonly Lazy<TC2Seed> data = new Lazy<TC2Seed>(() => SeedFile.Read<TC2Seed>("tc2.json"));

        private static TC2Seed Data
        {
            get { return data.Value; }
        }

        private static void CheckSession(string sessionId)
        {
            if (IdsStore.SessionUser(sessionId) == null)
                throw new UnauthorizedAccessException("Invalid session");
        }

        private static string NewGuid()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }

        [WebMethod]
        public CMS_CONFIG[] GetConfigurations(string sessionId)
        {
            CheckSession(sessionId);
            lock (Data)
                return Data.Configs.ToArray();
        }

        [WebMethod]
        public void AddConfiguration(string sessionId, CMS_CONFIG config)
        {
            CheckSession(sessionId);
            lock (Data)
                Data.Configs.Add(config);
        }

        [WebMethod]
        public void UpdateConfiguration(string sessionId, CMS_CONFIG config)
        {
            CheckSession(sessionId);
            lock (Data)
            {
                var stored = Data.Configs.First(c => c.GUID == config.GUID);
                stored.HRID = config.HRID;
                stored.DESCRIPTION = config.DESCRIPTION;
            }
        }

        [WebMethod]
        public void DeleteConfiguration(string sessionId, CMS_CONFIG config)
        {
            CheckSession(sessionId);
            lock (Data)
            {
                Data.Configs.RemoveAll(c => c.GUID == config.GUID);
                Data.Items.RemoveAll(i => i.CONFIGGUID == config.GUID);
                Data.Roles.RemoveAll(r => r.CONFIGGUID == config.GUID);
            }
        }

        [WebMethod]
        public CMS_CONFIGITEM[] GetConfigurationItems(string sessionId, string configGuid)
        {
            CheckSession(sessionId);
            lock (Data)
                return Data.Items.Where(i => i.CONFIGGUID == configGuid).ToArray();
        }

        /// <summary>An item is known by its configuration and vault revision.</summary>
        private static bool Same(CMS_CONFIGITEM a, CMS_CONFIGITEM b)
        {
            return a.CONFIGGUID == b.CONFIGGUID && a.VAULTREVISIONGUID == b.VAULTREVISIONGUID;
        }

        /// <summary>Gives the item its GUID and ties its attributes to it.</summary>
        private static CMS_CONFIGITEM Own(CMS_CONFIGITEM item, string guid)
        {
            item.GUID = guid;
            foreach (var attribute in item.Attributes ?? new CMS_CONFIGITEMATTRIBUTE[0])
                attribute.CONFIGITEMGUID = guid;
            return item;
        }

        [WebMethod]
        public void AddConfigurationItem(string sessionId, CMS_CONFIGITEM item)
        {
            CheckSession(sessionId);
            lock (Data)
                Data.Items.Add(Own(item, item.GUID ?? NewGuid()));
        }

        [WebMethod]
        public void UpdateConfigurationItem(string sessionId, CMS_CONFIGITEM item)
        {
            CheckSession(sessionId);
            lock (Data)
            {
                var index = Data.Items.FindIndex(i => Same(i, item));
                Data.Items[index] = Own(item, Data.Items[index].GUID);
            }
        }

        [WebMethod]
        public void DeleteConfigurationItem(string sessionId, CMS_CONFIGITEM item)
        {
            CheckSession(sessionId);
            lock (Data)
                Data.Items.RemoveAll(i => Same(i, item));
        }

        [WebMethod]
        public CMS_CONFIGROLE[] GetConfigurationRoles(string sessionId, string configGuid)
        {
            CheckSession(sessionId);
            lock (Data)
                return Data.Roles.Where(r => r.CONFIGGUID == configGuid).ToArray();
        }

        [WebMethod]
        public void AddConfigurationRole(string sessionId, CMS_CONFIGROLE role)
        {
            CheckSession(sessionId);
            lock (Data)
                Data.Roles.Add(role);
        }

        [WebMethod]
        public void DeleteConfigurationRole(string sessionId, CMS_CONFIGROLE role)
        {
            CheckSession(sessionId);
            lock (Data)
                Data.Roles.RemoveAll(r => r.CONFIGGUID == role.CONFIGGUID && r.ROLEGUID == role.ROLEGUID);
        }

        /// <summary>A configuration without items or without roles gets a warning for each.</summary>
        [WebMethod]
        public string[] GetWarningsForConfiguration(string sessionId, string configGuid)
        {
            var warnings = new List<string>();
            if (!GetConfigurationItems(sessionId, configGuid).Any())
                warnings.Add("The configuration has no items");
            if (!GetConfigurationRoles(sessionId, configGuid).Any())
                warnings.Add("The configuration has no roles");
            return warnings.ToArray();
        }
    }
}
