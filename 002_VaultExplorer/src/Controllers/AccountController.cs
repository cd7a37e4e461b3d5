/*
 * Logs the user out of the identity membership provider, ends forms authentication, then redirects
 * to the shell's login page; requires VaultAuthorize.
 */
using System.Web.Mvc;
using System.Web.Security;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.Sdk.DxpAppServer.Web;
using System.Web.UI;

namespace VaultExplorer.Controllers
{
    public class AccountController : Controller
    {
        [VaultAuthorize]
        public ActionResult LogOut()
        {
            (Membership.Provider as IDSMembershipProvider).Logout();
            FormsAuthentication.SignOut();
            return Redirect(ShellUtils.GetLoginUrl());
        }    
    }

    
}
