/*
 * Holds a user's identifier string and full name as settable properties.
 */
namespace VaultExplorer.Classes
{
    public class IDSUserWrapper
    {
        public string Guid { get; set; }
        public string FullName { get; set; }
    }
}
