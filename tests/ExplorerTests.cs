/*
 * Exercises the explorer's controller actions over HTTP against the one program that the
 * VaultExplorer collection fixture starts. Every test therefore reads and changes the same running
 * data and sees what earlier tests in the collection left behind. Most calls go through the
 * fixture's admin client, whose helpers assert a 200 status and return the body as text or parsed
 * JSON. A few tests sign in a second client to check per-session state. Assertions look for
 * fragments of rendered markup, cookies and JSON messages rather than whole pages.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Ionic.Zip;
using Xunit;

namespace Tests
{
    [Collection("VaultExplorer")]
    public class ExplorerTests
    {
        /// <summary>
        /// Guids of records the running program starts with. The tests show that Projects is named
        /// "Projects" and that Board is named "Controller Board" and holds Bom1. Bom1's first
        /// revision, Bom1Rev1, is numbered BOM-001-1. Package is a revision whose download is a zip
        /// of child revisions.
        /// </summary>
        private const string Projects = "F0000000-0000-4000-8000-000000000001";
        private const string Board = "F0000000-0000-4000-8000-000000000002";
        private const string Bom1 = "A0000000-0000-4000-8000-000000000001";
        private const string Bom1Rev1 = "B0000000-0000-4000-8000-000000000011";
        private const string Package = "B0000000-0000-4000-8000-000000000031";
        private readonly VaultExplorerProgram program;

        /// <summary>
        /// xUnit injects the collection's shared program, started once before the first test of the
        /// collection and disposed after the last.
        /// </summary>
        public ExplorerTests(VaultExplorerProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void ExplorerPageRendersTheCompiledExplorerWithItsBundlesAndEmbeddedScript()
        {
            var page = program.Get("/Explorer/Index");
            Assert.Contains("id=\"tbSearch\"", page);
            Assert.Contains("id=\"pmItemRevision\"", page);
            Assert.Contains("id=\"contentLoader\"", page);
            // The bundle script link is found by splitting the page on quote marks and taking the
            // first piece that starts with /js?; that bundle is then fetched to check it holds the
            // explorer code.
            Assert.Contains("vaultExplorer", program.Get(page.Split('"').First(s => s.StartsWith("/js?"))));
            Assert.Contains("tlItemsRevisions_onContextMenu", program.Get("/EmbeddedContent/Scripts.Custom.VaultExplorer.js"));
        }

        [Fact]
        public void FolderTreeIsCachedPerSessionUntilExplorerOrAChangeClearsIt()
        {
            // The admin session's folder tree is rendered first so that it gets cached. A folder
            // that jane then creates in her own session must stay hidden from the admin until the
            // admin opens the Explorer page, which clears that cache.
            Assert.Contains("Controller Board", program.Get("/Explorer/VaultFoldersCallbackPanel"));
            var other = program.SignIn("jane", "jane");
            // Sent with the static Post and jane's client, because the Json helper always posts
            // through the admin client.
            var created = Program.Post(other, "/Explorer/CreateFolder", "Hrid", "Made elsewhere", "FolderTypeGUID", "28E8A24F-56A4-4384-93B1-BEC0FB2687AD");
            Assert.Contains("\"result\":\"Ok\"", created.Content.ReadAsStringAsync().Result);

            Assert.DoesNotContain("Made elsewhere", program.Get("/Explorer/VaultFoldersCallbackPanel"));
            Assert.Contains("id=\"tbSearch\"", program.Get("/Explorer/Explorer"));
            Assert.Contains("Made elsewhere", program.Get("/Explorer/VaultFoldersCallbackPanel"));
            Assert.Contains("cbVaultFolders", program.Get("/Explorer/VaultFoldersFirstLoad"));
        }

        [Fact]
        public void ContentLoaderChoosesTheViewFromTheHashAndKeepsTheLastFolder()
        {
            var client = program.SignIn("admin", "admin");
            // The hash travels URL-encoded, so # is sent as %23. An empty hash gives the default
            // view, while #Item/guid/Full and #Revision/guid/Full pick the single-item and
            // single-revision views.
            Assert.Contains("data-view=\"Default\"", client.GetStringAsync("/Explorer/ContentLoader?hash=").Result);
            Assert.Contains("data-view=\"SingleItem\"", client.GetStringAsync("/Explorer/ContentLoader?hash=%23Item/" + Bom1 + "/Full").Result);
            Assert.Contains("data-view=\"SingleRevision\"", client.GetStringAsync("/Explorer/ContentLoader?hash=%23Revision/" + Bom1Rev1 + "/Full").Result);

            // An item hash without Full stores the item's own folder, Board, in the last-folder
            // cookie, and a folder hash stores that folder. A later first load starts from the
            // cookie's folder, which the client's cookie container sends back.
            var item = client.GetAsync("/Explorer/ContentLoader?hash=%23Item/" + Bom1).Result;
            Assert.Contains("VaultExplorer_LastFolderGuid=" + Board, string.Join(";", item.Headers.GetValues("Set-Cookie")));
            var folder = client.GetAsync("/Explorer/ContentLoader?hash=%23Folder/" + Projects).Result;
            Assert.Contains("VaultExplorer_LastFolderGuid=" + Projects, string.Join(";", folder.Headers.GetValues("Set-Cookie")));
            Assert.Contains("data-folder=\"" + Projects + "\"", client.GetStringAsync("/Explorer/ContentLoader?firstLoad=true").Result);
        }

        [Fact]
        public void EntityNameOfAHash()
        {
            // A hash with no slash is rejected for its length, and one with an unknown kind is
            // rejected as invalid; a valid folder hash returns the folder's name.
            Assert.Equal("Projects", (string)program.Json("/Explorer/GetEntityNameByHash", "hash", "Folder/" + Projects)["name"]);
            Assert.Equal("Invalid hash length", (string)program.Json("/Explorer/GetEntityNameByHash", "hash", "Folder")["message"]);
            Assert.Equal("Invalid hash", (string)program.Json("/Explorer/GetEntityNameByHash", "hash", "Bogus/x")["message"]);
        }

        [Fact]
        public void CreateEditAndDeleteAFolder()
        {
            var form = program.Get("/Explorer/CreateFolderPopupControl?FolderGUID=" + Projects);
            Assert.Contains("value=\"" + Projects + "\"", form);
            // The create form carries the parent guid in a value attribute and preselects this
            // folder type.
            Assert.Contains("<option selected=\"selected\" value=\"28E8A24F-56A4-4384-93B1-BEC0FB2687AD\">", form);
            var created = program.Json("/Explorer/CreateFolder", "Hrid", "Specs", "Description", "one\r\ntwo", "ParentFolderGuid", Projects,
                "FolderTypeGUID", "28E8A24F-56A4-4384-93B1-BEC0FB2687AD", "ItemNamingScheme", "$CONTENT_TYPE_CODE-001-{0000}");
            var guid = (string)created["guid"];
            // The description was posted with CR LF between the words and comes back in the edit
            // form as onetwo, without the line break.
            Assert.Contains("onetwo</textarea>", program.Get("/Explorer/EditFolderPopupControl?FolderGUID=" + guid));

            // The description is emptied and the naming-scheme field gets the text "[NO ITEM
            // NAMING SCHEME]"; the next edit form shows the new name and no selected option
            // without a value.
            var edited = program.Json("/Explorer/EditFolder", "Guid", guid, "Hrid", "Specifications", "Description", "",
                "FolderTypeGUID", "28E8A24F-56A4-4384-93B1-BEC0FB2687AD", "ItemNamingScheme", "[NO ITEM NAMING SCHEME]");
            Assert.Equal("Ok", (string)edited["result"]);
            var edit = program.Get("/Explorer/EditFolderPopupControl?FolderGUID=" + guid);
            Assert.Contains("value=\"Specifications\"", edit);
            Assert.DoesNotContain("<option selected=\"selected\">", edit);
            Assert.Contains("Specifications", program.Get("/Explorer/VaultFoldersCallbackPanel"));

            // Deleting answers with the parent's guid, here Projects, and the name then disappears
            // from the folder tree.
            Assert.Equal(Projects, (string)program.Json("/Explorer/DeleteFolder", "guid", guid)["parentFolderGUID"]);
            Assert.DoesNotContain("Specifications", program.Get("/Explorer/VaultFoldersCallbackPanel"));
        }

        [Fact]
        public void ItemsAndRevisionsOfAFolderWithTheHashRowFocused()
        {
            // The hash names Bom1Rev1, so that row in Board's list carries the dx-focused class.
            // The row key joins the type, item guid and revision guid with | separators.
            var head = program.Get("/Explorer/ItemsRevisionsHead?folderGUID=" + Board + "&hash=%23Revision/" + Bom1Rev1);
            Assert.Contains("<h2>Controller Board</h2>", head);
            Assert.Contains("data-key=\"Type=Revision|ItemGuid=" + Bom1 + "|RevisionGuid=" + Bom1Rev1 + "\" class=\"dx-focused\"", head);
            Assert.Contains("link-to-download-revision", head);

            // Posted with an empty content type guid and no hash, the tree still lists Board's
            // revisions, with no row focused.
            var tree = program.Html("/Explorer/VaultItemsRevisions", "FolderGUID", Board, "ContentTypeGUID", "");
            Assert.Contains("BOM-002-1", tree);
            Assert.DoesNotContain("dx-focused", tree);
            // This folder guid renders under the heading "Shared with me" rather than under a
            // folder name.
            Assert.Contains("<h2>Shared with me</h2>", program.Get("/Explorer/ItemsRevisionsHead?folderGUID=ABD8DBAB-2E14-4439-8CBB-43548F1CFB43"));
        }

        [Fact]
        public void SingleItemAndSingleRevision()
        {
            var item = program.Get("/Explorer/SingleItem?guid=" + Bom1);
            Assert.Contains("BOM-001-1</a>", item);
            Assert.Contains("Controller Board</a>", item);
            Assert.Contains("BOM-001-2</a>", program.Get("/Explorer/SingleRevision?guid=B0000000-0000-4000-8000-000000000012"));
            // Read through the raw client, so the status is not asserted; only the plain text body
            // is compared.
            Assert.Equal("Item Guid is empty!", program.Client.GetAsync("/Explorer/SingleItem?guid=").Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void DeleteAnItemAndARevision()
        {
            // The page reloads the list through ItemsRevisionsHead after a delete.
            const string Library = "/Explorer/ItemsRevisionsHead?folderGUID=F0000000-0000-4000-8000-000000000004";
            Assert.Contains("DOC-002", program.Get(Library));
            // After the item is deleted, the library folder's list drops DOC-002. After the
            // revision is deleted, DOC-001-1 drops from Board's list.
            Assert.True((bool)program.Json("/Explorer/DeleteItem", "Guid", "A0000000-0000-4000-8000-000000000005")["success"]);
            Assert.DoesNotContain("DOC-002", program.Get(Library));
            Assert.Contains("DOC-001-1", program.Get("/Explorer/ItemsRevisionsHead?folderGUID=" + Board));
            Assert.True((bool)program.Json("/Explorer/DeleteRevision", "Guid", "B0000000-0000-4000-8000-000000000041")["success"]);
            Assert.DoesNotContain("DOC-001-1", program.Get("/Explorer/ItemsRevisionsHead?folderGUID=" + Board));
            // An empty guid gets a message from DeleteItem, but only success false from
            // DeleteRevision.
            Assert.Equal("Item Guid is empty!", (string)program.Json("/Explorer/DeleteItem", "Guid", "")["message"]);
            Assert.False((bool)program.Json("/Explorer/DeleteRevision", "Guid", "")["success"]);
        }

        [Fact]
        public void OpenARevisionInTheDesktopClient()
        {
            var open = program.Json("/Explorer/OpenRevision", "guid", Bom1Rev1);
            // The desktop link carries the vault guid and the revision's HRID as query values, and
            // an unknown guid yields a message that repeats it.
            Assert.Equal("DXP://EDesignData:NavigateToItem_URL?Vault=5A1D2C3B-0000-4000-8000-00000000A001&HRID=BOM-001-1", (string)open["url"]);
            Assert.Equal("Revision with guid = nope not found", (string)program.Json("/Explorer/OpenRevision", "guid", "nope")["message"]);
            // The OpenDxpLink page takes the revision guid as a path segment and writes it into a
            // data-guid attribute.
            Assert.Contains("data-guid=\"" + Bom1Rev1 + "\"", program.Get("/Explorer/OpenDxpLink/" + Bom1Rev1));
        }

        [Fact]
        public void DownloadARevisionFileOrThePackageOfItsChildren()
        {
            var file = program.Json("/Explorer/GetItemRevisionDownloadUrl", "revisionGuid", Bom1Rev1);
            // The URL returned for a revision serves text equal to its file in the seed files
            // folder, which SeedFile locates.
            Assert.Equal(File.ReadAllText(program.SeedFile("BOM-001-1.csv")), program.Get((string)file["url"]));

            // For Package the URL serves a zip; its entries, sorted by name, are one zip per child
            // revision.
            var package = program.Json("/Explorer/GetItemRevisionDownloadUrl", "revisionGuid", Package);
            var zip = program.Client.GetByteArrayAsync((string)package["url"]).Result;
            using (var archive = ZipFile.Read(new MemoryStream(zip)))
                Assert.Equal(new[] { "BOM-001-1.zip", "BOM-002-1.zip" }, archive.Entries.Select(e => e.FileName).OrderBy(n => n));

            // Revision ...012 exists but has no download URL, so it gets a different message from
            // an unknown guid.
            Assert.Equal("Download Url is empty", (string)program.Json("/Explorer/GetItemRevisionDownloadUrl", "revisionGuid", "B0000000-0000-4000-8000-000000000012")["message"]);
            Assert.Equal("Revision not found", (string)program.Json("/Explorer/GetItemRevisionDownloadUrl", "revisionGuid", "nope")["message"]);
        }

        [Fact]
        public void SearchFindsFoldersItemsAndRevisionsWithBreadcrumbs()
        {
            // Search takes its term from the hash. Results link items and revisions by hash and
            // show the folder path, with a backslash after each folder.
            var rows = program.Get("/Explorer/Search?hash=%23Search/BOM-001");
            Assert.Contains("<a href=\"#Item/" + Bom1 + "\">BOM-001</a>", rows);
            Assert.Contains("<a href=\"#Revision/" + Bom1Rev1 + "\">BOM-001-1</a>", rows);
            Assert.Contains(@"Projects\Controller Board\</a>", rows);
            // Splitting on "<tr" gives one more piece than there are rows; for example, one row
            // splits into 2 pieces and 2 - 1 = 1. A search with no match must still render exactly
            // one row.
            Assert.Equal(1, program.Get("/Explorer/Search?hash=%23Search/nothing-like-this").Split(new[] { "<tr" }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ShareAFolderAndShareItemsToARole()
        {
            // Board's share form has sharing level 1 checked, the Engineers group without edit
            // rights and jane with edit rights; \s* lets the patterns accept any whitespace
            // between tags.
            var share = program.Get("/Explorer/Share?sharingObjectGuid=" + Board);
            Assert.Contains("value=\"1\" checked", share);
            Assert.Matches("data-group=\"1\">\\s*<td>Engineers</td>\\s*<td><input type=\"checkbox\" class=\"can-edit\"\\s*/>", share);
            Assert.Matches("<td>jane</td>\\s*<td><input type=\"checkbox\" class=\"can-edit\" checked", share);

            // ShareSave reads a JSON body, not a form, so it is posted through the raw client. The
            // body sets level 2 on Projects for the user jane, with edit rights and IsGroup 0, and
            // does not apply it to children.
            var json = "{\"objectGuid\":\"" + Projects + "\",\"objectType\":\"Folder\",\"sharingLevel\":2,\"applyToChildren\":false," +
                       "\"trusteesList\":[{\"Guid\":\"0C000000-0000-4000-8000-000000000002\",\"IsGroup\":0,\"CanEdit\":true}]}";
            var saved = program.Client.PostAsync("/Explorer/ShareSave", new StringContent(json, Encoding.UTF8, "application/json")).Result;
            Assert.Contains("\"result\":true", saved.Content.ReadAsStringAsync().Result);
            share = program.Get("/Explorer/Share?sharingObjectGuid=" + Projects);
            Assert.Contains("value=\"2\" checked", share);
            Assert.Contains("<td>jane</td>", share);

            // RevisionsGuids is repeated so one form sends two values. Afterwards the Purchasing
            // role appears in the share form of Bom1, the item of the first revision.
            var shared = program.Json("/Explorer/ShareItemsToRole", "RoleGuid", "0B000000-0000-4000-8000-000000000002", "RevisionsGuids", Bom1Rev1, "RevisionsGuids", Package);
            Assert.True((bool)shared["result"]);
            Assert.Contains("<td>Purchasing</td>", program.Get("/Explorer/Share?sharingObjectGuid=" + Bom1));
        }

        [Fact]
        public void UsersAndGroupsAreLookedUpByAnyCaseContains()
        {
            // Lookups are case-insensitive substring matches: "AN" finds jane and "eng" finds
            // Engineers. Each answer is a JSON array of id and name objects, compared here as
            // exact text.
            Assert.Equal("[{\"id\":\"0C000000-0000-4000-8000-000000000002\",\"name\":\"jane\"}]", program.Get("/Explorer/GetUsersInJsonFormat?q=AN"));
            Assert.Equal("[{\"id\":\"0B000000-0000-4000-8000-000000000001\",\"name\":\"Engineers\"}]", program.Get("/Explorer/GetGroupsInJsonFormat?q=eng"));
        }

        [Fact]
        public void ExplorerLightListsItemsOfOneContentTypeAcrossFolders()
        {
            // Filtered by this content type across folders, BOM-002-1 is listed and PKG-001 is
            // not; the tree list offers Bom1Rev1 as a value.
            var light = program.Get("/ExplorerLight/ExplorerLight?ContentTypeGuid=777CFFF9-196A-4223-8E9D-5ADC4DAEDD79");
            Assert.Contains("BOM-002-1", light);
            Assert.DoesNotContain("PKG-001", light);
            Assert.Contains("value=\"" + Bom1Rev1 + "\"", program.Get("/ExplorerLight/ExplorerLightTreeList?ContentTypeGuid=777CFFF9-196A-4223-8E9D-5ADC4DAEDD79"));
        }
    }
}
