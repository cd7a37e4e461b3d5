namespace VaultExplorer.Configuration
{
    public static class ExplorerCookies
    {
        /// <summary>
        /// Set by ContentLoader; the first load opens this folder again.
        /// </summary>
        public const string LastFolderGuid = "VaultExplorer_LastFolderGuid";
    }
}
