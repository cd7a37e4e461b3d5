/*
 * Checks the vault repository and its view models against the in-memory vault. Each test gets a
 * fresh repository through Signed.Repository, so a signed-in context is in place before any vault
 * call. The tests cover the naming scheme folder parameter, parent folder chains, item and
 * revision rows, folder search rows and the single revision view. The GUID constants are folders
 * and items the vault is expected to hold. The naming scheme test changes Library, so later reads
 * of that folder see its last update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VaultExplorer.Classes;
using VaultExplorer.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>The rules of the repository and view models, over the in-memory vault of this process.</summary>
    public class RepositoryTests
    {
        private const string Board = "F0000000-0000-4000-8000-000000000002";
        private const string Releases = "F0000000-0000-4000-8000-000000000003";
        private const string Library = "F0000000-0000-4000-8000-000000000004";
        /// <summary>
        /// HRID of the folder parameter that holds a folder's item naming scheme.
        /// </summary>
        private const string Scheme = "$$!NAMING_SCHEME!$$";

        [Fact]
        public void NamingSchemeParameterIsAlwaysAddedOnCreateAndOnlyWhenNonEmptyOnUpdate()
        {
            var repository = Signed.Repository();
            var guid = repository.CreateFolder("Plain", "", "28E8A24F-56A4-4384-93B1-BEC0FB2687AD", null, null);
            // Creating with a null scheme still adds the parameter, with a null default value.
            Assert.Null(repository.GetFolderByGUID(guid).FolderParameters.Single(p => p.HRID == Scheme).DefaultValue);
            // The bracketed marker is stored as an empty string rather than being left out.
            var none = repository.CreateFolder("None", "", "28E8A24F-56A4-4384-93B1-BEC0FB2687AD", null, "[NO ITEM NAMING SCHEME]");
            Assert.Equal("", repository.GetFolderByGUID(none).FolderParameters.Single(p => p.HRID == Scheme).DefaultValue);

            // On update the same marker adds nothing, so Library ends up with no parameters at
            // all.
            repository.UpdateFolder(Library, "Library", null, "8C2D4E6F-1A3B-4C5D-9E7F-0A1B2C3D4E5F", null, "[NO ITEM NAMING SCHEME]");
            Assert.Empty(repository.GetFolderByGUID(Library).FolderParameters);
            repository.UpdateFolder(Library, "Library", null, "8C2D4E6F-1A3B-4C5D-9E7F-0A1B2C3D4E5F", null, "$FOLDER_TYPE_CODE-001-{A000}");
            // A real scheme given on update is read back through the folder view model.
            Assert.Equal("$FOLDER_TYPE_CODE-001-{A000}", VaultFoldersViewModel.Create(Library, repository).ItemNamingScheme);
        }

        [Fact]
        public void ParentFoldersRunUpToTheRootAndAnUnknownFolderEndsInSharedWithMe()
        {
            var repository = Signed.Repository();
            var chain = new Dictionary<string, string>();
            repository.GetParentFolders(Releases, chain);
            // The dictionary fills from the folder itself upward: Releases, then its parent, then
            // the root Projects.
            Assert.Equal(new[] { "Releases", "Controller Board", "Projects" }, chain.Values);

            var unknown = new Dictionary<string, string>();
            repository.GetParentFolders("NOT-A-FOLDER", unknown);
            // A GUID the vault doesn't know ends the chain in the shared-with-me entry, keyed by
            // that entry's GUID.
            Assert.Equal(Utils.SharedWithMeFolderHrid, unknown[Utils.SharedWithMeFolderGuid]);
        }

        [Fact]
        public void ItemRowShowsTheNewestRevisionAndRevisionRowsRunOldestFirst()
        {
            var rows = VaultItemsRevisionsViewModel.Create(Signed.Repository(), Board, string.Empty).ToList();
            var bom = rows.Single(r => r.HRID == "BOM-001");
            Assert.Equal("B0000000-0000-4000-8000-000000000012", bom.RevisionGUID);
            // The item row carries its newest revision's GUID but can't be downloaded itself;
            // downloads are on the revision rows, which point back to it through ParentGUID.
            Assert.False(bom.CanDownloadRevision);
            Assert.Equal(new[] { "BOM-001-1", "BOM-001-2" }, rows.Where(r => r.ParentGUID == bom.GUID).Select(r => r.HRID));
            Assert.True(rows.Single(r => r.HRID == "BOM-001-1").CanDownloadRevision);

            var doc = rows.Single(r => r.HRID == "DOC-001");
            // The item row of DOC-001 has an empty state, while its revision DOC-001-2 shows
            // Error.
            Assert.Equal(string.Empty, doc.State);
            Assert.Equal("Error", rows.Single(r => r.HRID == "DOC-001-2").State);
            // An empty folder GUID yields no rows.
            Assert.Empty(VaultItemsRevisionsViewModel.Create(Signed.Repository(), string.Empty, string.Empty));
        }

        [Fact]
        public void FolderSearchRowsCarryTheirBreadcrumbs()
        {
            var repository = Signed.Repository();
            var rows = SearchViewModel.Create("Controller", null, repository).ToList();
            var folder = rows.Single(r => r.KeyColumn == Board);
            // The breadcrumb joins folder names with backslashes and ends in one; the redirect key
            // is "Folder/" plus the GUID, and a folder row has no item column.
            Assert.Equal(@"Projects\Controller Board\", folder.FolderColumn);
            Assert.Equal("Folder/" + Board, folder.FolderColumnRedirectKey);
            Assert.Null(folder.ItemColumn);
        }

        [Fact]
        public void SingleItemWithoutAnEffectiveRevisionShowsTheLast()
        {
            var repository = Signed.Repository();
            // DOC-001 has no effective revision, so its last revision, DOC-001-2, is shown.
            Assert.Equal("DOC-001-2", SingleRevisionViewModel.CreateByItemGuid("A0000000-0000-4000-8000-000000000004", repository).Revision.HRID);
            // An unknown revision GUID throws a plain Exception with this message.
            Assert.Equal("Revision not found!", Assert.Throws<Exception>(() => SingleRevisionViewModel.CreateByRevisionGuid("nope", repository)).Message);
        }
    }
}
