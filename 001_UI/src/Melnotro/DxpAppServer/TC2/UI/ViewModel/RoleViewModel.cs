namespace Melnotro.DxpAppServer.TC2.UI.ViewModel
{
    /// <summary>
    /// The role picked in the add-role popup; roles are the identity service's groups.
    /// </summary>
    public class RoleViewModel
    {
        public string RoleGuid { get; set; }
    }
}
