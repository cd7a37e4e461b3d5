/*
 * Holds one trustee's identifier, name, edit permission and integer IsGroup value.
 */
namespace VaultExplorer.Classes
{
    public class Trustee
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public bool CanEdit { get; set; }
        public int IsGroup { get; set; }
    }
}
