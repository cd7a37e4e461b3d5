namespace VaultExplorer.Interfaces
{
    /// <summary>
    /// An IAspectPlugin read from a plugin instance that only shares the interface's name.
    /// </summary>
    public interface IAspectPluginWrapper : IAspectPlugin
    {
        object Instance { get; set; }
    }
}
