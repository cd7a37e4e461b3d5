using System.Collections.Generic;
using System.Linq;
using VaultExplorer.Classes;
using Xunit;

namespace Tests
{
    public class RepositoryTests
    {
        private const string Projects = "F0000000-0000-4000-8000-000000000001";
        private const string Board = "F0000000-0000-4000-8000-000000000002";
        private const string Releases = "F0000000-0000-4000-8000-000000000003";

        [Fact]
        public void ParentFoldersRunUpToTheRootAndAnUnknownFolderEndsInSharedWithMe()
        {
            var repository = Signed.Repository();
            var chain = new Dictionary<string, string>();
            repository.GetParentFolders(Releases, chain);
            Assert.Equal(new[] { "Releases", "Controller Board", "Projects" }, chain.Values);

            var unknown = new Dictionary<string, string>();
            repository.GetParentFolders("NOT-A-FOLDER", unknown);
            Assert.Equal(Utils.SharedWithMeFolderHrid, unknown[Utils.SharedWithMeFolderGuid]);
        }
    }
}
