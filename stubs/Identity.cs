// Stand-in for the maker's identity service and its web SDK (IDS membership, principal, VaultAuthorize,
// the shell's login page): users, groups and one organization from stubs/seed/ids.json; sessions open at
// sign-in and stay valid until logout.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using DxpServerSDK;
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.Sdk.DxpAppServer.Web;

namespace DxpServerSDK
{
    public class IdsUser
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsAdministrator { get; set; }
    }

    public class IdsGroup
    {
        public string GroupId { get; set; }
        public string Name { get; set; }
    }

    public class IdsSeed
    {
        public IdsGroup Organization { get; set; }
        public List<IdsUser> Users { get; set; }
        public List<IdsGroup> Groups { get; set; }
    }

    public static class IdsStore
    {
        private static readonly Lazy<IdsSeed> data = new Lazy<IdsSeed>(() => SeedFile.Read<IdsSeed>("ids.json"));
        private static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();

        public static IdsSeed Data
        {
            get { return data.Value; }
        }

        public static IdsUser Find(string userName, string password)
        {
            return Data.Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase)
                                                  && u.Password == password);
        }

        public static string OpenSession(IdsUser user)
        {
            var sessionId = Guid.NewGuid().ToString().ToUpper();
            Sessions[sessionId] = user.UserName;
            return sessionId;
        }

        public static void CloseSession(string sessionId)
        {
            string userName;
            Sessions.TryRemove(sessionId ?? string.Empty, out userName);
        }

        public static bool ValidateSession(string sessionId)
        {
            return !string.IsNullOrEmpty(sessionId) && Sessions.ContainsKey(sessionId);
        }

        public static IdsUser SessionUser(string sessionId)
        {
            string userName;
            return Sessions.TryGetValue(sessionId ?? string.Empty, out userName)
                ? Data.Users.First(u => u.UserName == userName)
                : null;
        }

        /// <summary>The name of a user, group or the organization, as the vault shows trustees.</summary>
        public static string DisplayName(string id)
        {
            return Data.Users.Where(u => u.UserId == id).Select(u => u.UserName)
                .Concat(Data.Groups.Concat(new[] { Data.Organization }).Where(g => g.GroupId == id).Select(g => g.Name))
                .FirstOrDefault();
        }
    }
}

namespace DxpServerSDK.Web
{
    public static class IDSMembershipSettings
    {
        public static string IDSServiceUrl { get; set; }
    }
}

namespace DXPServerSDK.Web
{
    /// <summary>The shell's login page: checks name and password, opens a session and keeps its id in the forms ticket.</summary>
    public class LoginController : Controller
    {
        private const string Form = "<!DOCTYPE html><html><head><title>Sign in</title></head><body><form method=\"post\">" +
            "<p>{0}</p><label>User name <input name=\"UserName\" /></label> <label>Password <input name=\"Password\" type=\"password\" /></label>" +
            "<input type=\"hidden\" name=\"ReturnUrl\" value=\"{1}\" /> <button type=\"submit\">Sign in</button></form></body></html>";

        [HttpGet]
        public ActionResult Index(string returnUrl)
        {
            return Content(string.Format(Form, string.Empty, HttpUtility.HtmlAttributeEncode(returnUrl)), "text/html");
        }

        [HttpPost]
        public ActionResult Index(string userName, string password, string returnUrl)
        {
            var user = IdsStore.Find(userName, password);
            if (user == null)
                return Content(string.Format(Form, "Wrong user name or password", HttpUtility.HtmlAttributeEncode(returnUrl)), "text/html");

            // Reads the forms settings (keys, timeout) even when this is the application's first request.
            FormsAuthentication.Initialize();
            var ticket = new FormsAuthenticationTicket(1, user.UserName, DateTime.Now,
                DateTime.Now.Add(FormsAuthentication.Timeout), false, IdsStore.OpenSession(user));
            Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true });
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Content("~/"));
        }
    }
}

namespace Melnotro.Sdk.DxpAppServer.Web
{
    public class IDSPrincipal : IPrincipal
    {
        private readonly IPrincipal inner;

        public IDSPrincipal(IPrincipal inner, string userData)
        {
            this.inner = inner;
            SessionID = userData;
        }

        public string SessionID { get; private set; }

        public IIdentity Identity
        {
            get { return inner.Identity; }
        }

        public bool IsInRole(string role)
        {
            return inner.IsInRole(role);
        }
    }

    public static class IDSUtils
    {
        public static IDSPrincipal CurrentUser()
        {
            return HttpContext.Current == null ? null : HttpContext.Current.User as IDSPrincipal;
        }

        public static IDSMembershipProvider CurrentProvider()
        {
            return (IDSMembershipProvider)Membership.Provider;
        }
    }

    public class IDSUser
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
    }

    public class IDSParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class IDSAccountInfo
    {
        public List<IDSUser> Users { get; set; }
        public List<List<IDSParameter>> Groups { get; set; }
    }

    /// <summary>Sends to the login page unless signed in with a valid identity session.</summary>
    public class VaultAuthorizeAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// Only an authenticated IDSPrincipal whose session is still open passes here, and Users
        /// and Roles set on the attribute are never checked, unlike AuthorizeAttribute, whose own
        /// check also requires the user to be listed in Users or to be in one of the Roles.
        /// </summary>
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            var user = httpContext.User as IDSPrincipal;
            return user != null && user.Identity.IsAuthenticated && IdsStore.ValidateSession(user.SessionID);
        }

        /// <summary>
        /// Unlike AuthorizeAttribute, which answers with an HTTP 401 result, this stub redirects to
        /// the shell's login page and passes the requested URL as ReturnUrl.
        /// </summary>
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = new RedirectResult(ShellUtils.GetLoginUrl() + "?ReturnUrl=" +
                HttpUtility.UrlEncode(filterContext.HttpContext.Request.RawUrl));
        }
    }

    public class IDSMembershipProvider : MembershipProvider
    {
        public string CurrentOrganizationID
        {
            get { return IdsStore.Data.Organization.GroupId; }
        }

        public IDSAccountInfo GetAccountInfo()
        {
            return new IDSAccountInfo
            {
                Users = IdsStore.Data.Users.Select(u => new IDSUser { UserId = u.UserId, UserName = u.UserName }).ToList(),
                Groups = IdsStore.Data.Groups.Select(g => new List<IDSParameter>
                {
                    new IDSParameter { Name = "GroupId", Value = g.GroupId },
                    new IDSParameter { Name = "Name", Value = g.Name }
                }).ToList()
            };
        }

        public bool ValidateSession(string sessionId)
        {
            return IdsStore.ValidateSession(sessionId);
        }

        public void Logout()
        {
            var user = IDSUtils.CurrentUser();
            if (user != null)
                IdsStore.CloseSession(user.SessionID);
        }

        public override bool ValidateUser(string username, string password)
        {
            return IdsStore.Find(username, password) != null;
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return 0; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override int MinRequiredPasswordLength { get { return 0; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
        public override string PasswordStrengthRegularExpression { get { return null; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override bool ChangePassword(string u, string o, string n) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string u, string p, string q, string a) { throw new NotSupportedException(); }
        public override MembershipUser CreateUser(string u, string p, string e, string q, string a, bool i, object k, out MembershipCreateStatus s) { throw new NotSupportedException(); }
        public override bool DeleteUser(string u, bool d) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string e, int i, int s, out int t) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string u, int i, int s, out int t) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int i, int s, out int t) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string u, string a) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(string u, bool o) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object k, bool o) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string e) { throw new NotSupportedException(); }
        public override string ResetPassword(string u, string a) { throw new NotSupportedException(); }
        public override bool UnlockUser(string u) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser u) { throw new NotSupportedException(); }
    }
}
