namespace VaultExplorer.Enum
{
    /// <summary>
    /// The organization's access to a shared object, as ShareViewModel reads and saves it.
    /// </summary>
    public enum SharingLevel
    {
        None = 0,
        View = 1,
        Edit = 2
    }
}
