using System;
using Melnotro.NetConfiguration.Classes;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.Web;

namespace Melnotro.DxpAppServer.TC2.UI.ConfigStore
{
    /// <summary>
    /// The TC2 configuration service and the vault, reached with the signed-in user's session as
    /// HomeController reaches them.
    /// </summary>
    public static class ConfigStoreClient
    {
        public static string SessionID()
        {
            return IDSUtils.CurrentUser().SessionID;
        }

        public static TC2WebService Service()
        {
            return new TC2WebService(AppsServerConfigWrapper.Instance.TC2ServiceUrl);
        }

        public static VaultClient Vault()
        {
            var vaultService = new VaultClient(new Uri(AppsServerConfigWrapper.Instance.VaultServiceUrl));
            vaultService.Login(SessionID());
            return vaultService;
        }
    }
}
