namespace Melnotro.DxpAppServer.TC2.UI.ViewModel
{
    /// <summary>
    /// What the next save does with an item or role: nothing, add it, or delete it.
    /// </summary>
    public enum ObjectState
    {
        None,
        Insert,
        Delete
    }
}
