using System.Collections.Generic;

namespace VaultExplorer.Interfaces
{
    /// <summary>
    /// A plugin pane shown for revisions of the listed content types.
    /// </summary>
    public interface IAspectPlugin
    {
        string PluginVisibleName { get; }
        List<string> ContentTypes { get; }
    }
}
