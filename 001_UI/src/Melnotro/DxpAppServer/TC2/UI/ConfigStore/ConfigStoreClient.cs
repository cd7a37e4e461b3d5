// The namespace SessionManager imports; the TC2 service and the vault are reached as HomeController reaches them.
namespace Melnotro.DxpAppServer.TC2.UI.ConfigStore
{
}
