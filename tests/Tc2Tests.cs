/*
 * Exercises the TC2 configuration editor over HTTP: each test signs in, posts forms to the Home
 * actions and reads either JSON answers or the configuration's refreshed HTML. Edits live in the
 * signed-in session until SaveConfiguration stores them, so tests check stored state by signing in
 * again as jane, whose new session holds no edits of its own. Stored is a configuration the
 * service already holds, and the other GUIDs are item revisions and roles it knows. Tests in the
 * TC2 collection share one Tc2Program, so what a test saves stays for the tests after it.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("TC2")]
    public class Tc2Tests
    {
        private const string Stored = "C0000000-0000-4000-8000-000000000001";
        private const string Bom1Rev1 = "B0000000-0000-4000-8000-000000000011";
        private const string Bom2Rev1 = "B0000000-0000-4000-8000-000000000021";
        private const string DocRev = "B0000000-0000-4000-8000-000000000051";
        private const string Engineers = "0B000000-0000-4000-8000-000000000001";
        private const string Purchasing = "0B000000-0000-4000-8000-000000000002";
        private readonly Tc2Program program;

        public Tc2Tests(Tc2Program program)
        {
            this.program = program;
        }

        /// <summary>
        /// Posts the form as name and value pairs in order and blocks until the body is read as
        /// text.
        /// </summary>
        private static string Text(HttpClient client, string path, params string[] form)
        {
            return Program.Post(client, path, form).Content.ReadAsStringAsync().Result;
        }

        private static JToken Json(HttpClient client, string path, params string[] form)
        {
            return JToken.Parse(Text(client, path, form));
        }

        /// <summary>
        /// RefreshConfiguration answers with the configuration's HTML, which the asserts search for
        /// names, revision rows and markers.
        /// </summary>
        private static string Configuration(HttpClient client, string guid)
        {
            return Text(client, "/Home/RefreshConfiguration", "guid", guid);
        }

        private static string Create(HttpClient client, string name)
        {
            // Returns the guid of the new configuration, which exists only in this client's
            // session until it is saved.
            return (string)Json(client, "/Home/CreateConfiguration", "HRID", name, "DESCRIPTION", "made by a test")["guid"];
        }

        [Fact]
        public void ConfigurationsListShowsStoredItemsAndRoles()
        {
            // jane's list shows the stored configuration with its item revision, its state and its
            // Engineers role.
            var list = Text(program.SignIn("jane", "jane"), "/Home/GetConfigurations");
            Assert.Contains("Controller Config", list);
            Assert.Contains("<td>BOM-001-1</td>", list);
            Assert.Contains("<td>Initial</td>", list);
            Assert.Contains("Engineers <a", list);
        }

        [Fact]
        public void SessionKeepsChangedAndNewCopiesAndRefreshesOrDropsTheOthers()
        {
            // Two sessions are used: the editor saves changes, and the watcher's copies are
            // checked against them.
            var watcher = program.SignIn("admin", "admin");
            var editor = program.SignIn("jane", "jane");
            var shared = Create(editor, "Shared");
            Text(editor, "/Home/SaveConfiguration", "guid", shared);
            var kept = Create(editor, "Kept");
            Text(editor, "/Home/SaveConfiguration", "guid", kept);
            var gone = Create(editor, "Gone");
            Text(editor, "/Home/SaveConfiguration", "guid", gone);
            // The watcher holds one new copy and one edited copy, and its list already shows
            // Shared before the editor changes it.
            var unsaved = Create(watcher, "Unsaved");
            Text(watcher, "/Home/EditConf", "guid", kept, "hrid", "Edited here", "description", "");
            Assert.Contains("Shared", Text(watcher, "/Home/GetConfigurations"));

            Text(editor, "/Home/EditConf", "guid", shared, "hrid", "Shared renamed", "description", "");
            Text(editor, "/Home/SaveConfiguration", "guid", shared);
            Text(editor, "/Home/RemoveConfiguration", "guid", gone);
            Text(editor, "/Home/EditConf", "guid", kept, "hrid", "Edited there", "description", "");
            Text(editor, "/Home/SaveConfiguration", "guid", kept);

            // The unchanged copy is refreshed to the saved name, and the copy deleted from the
            // service is dropped. The watcher's new copy and its edited copy stay, so its own edit
            // wins over the editor's save.
            var list = Text(watcher, "/Home/GetConfigurations");
            Assert.Contains("Shared renamed", list);
            Assert.DoesNotContain(gone, list);
            Assert.Contains("data-guid=\"" + unsaved + "\"", list);
            Assert.Contains("Edited here", list);
        }

        [Fact]
        public void CreateConfigurationNeedsAName()
        {
            var client = program.SignIn("admin", "admin");
            Assert.Contains("id=\"ConfigurationForm\"", program.Get("/Home/CreateConfigurationPopupControl"));
            // An empty HRID fails model validation with this message instead of creating a
            // configuration.
            Assert.Equal("Model error. Please check all fields", (string)Json(client, "/Home/CreateConfiguration", "HRID", "")["message"]);
            var guid = Create(client, "Fresh");
            // A created configuration is shown with a not-saved marker after its name.
            Assert.Matches("Fresh\\s*<em>\\(not saved\\)</em>", Configuration(client, guid));
        }

        [Fact]
        public void EditConfigurationOfAKnownGuidOnly()
        {
            var client = program.SignIn("admin", "admin");
            Assert.Contains("value=\"Controller Config\"", client.GetStringAsync("/Home/EditConfigurationPopupControl?guid=" + Stored).Result);
            Assert.True((bool)Json(client, "/Home/EditConf", "guid", Stored, "hrid", "Renamed", "description", "d")["success"]);
            Assert.Contains("Renamed", Configuration(client, Stored));
            // An unknown guid yields success false rather than an error page.
            Assert.False((bool)Json(client, "/Home/EditConf", "guid", "unknown", "hrid", "x", "description", "")["success"]);
        }

        [Fact]
        public void VaultItemsArePickedInTheEmbeddedExplorerAndOneBillOfMaterialsStays()
        {
            Assert.Contains("id=\"tbSearch\"", program.Get("/Home/GetVaultExplorer?contentTypeGUID="));
            // The light explorer, filtered by this content type, lists Bom2Rev1 as a selectable
            // value.
            Assert.Contains("value=\"" + Bom2Rev1 + "\"", program.Get("/Home/GetVaultExplorerLight?contentTypeGUID=777CFFF9-196A-4223-8E9D-5ADC4DAEDD79"));
            var client = program.SignIn("admin", "admin");

            // Both revisions are added in one comma-separated list.
            Assert.True((bool)Json(client, "/Home/AddConfigItemsToConf", "confGuid", Stored, "revisionGuids", Bom2Rev1 + "," + DocRev)["success"]);
            var conf = Configuration(client, Stored);
            Assert.Contains("<tr class=\"insert\" data-revision=\"" + Bom2Rev1, conf);
            Assert.Contains("data-revision=\"" + DocRev, conf);
            // Adding Bom2Rev1 replaces Bom1Rev1, so the configuration keeps one bill of materials,
            // and the new row is marked insert.
            Assert.DoesNotContain("data-revision=\"" + Bom1Rev1, conf);

            Json(client, "/Home/AddConfigItemsToConf", "confGuid", Stored, "revisionGuids", Bom1Rev1);
            conf = Configuration(client, Stored);
            // Adding Bom1Rev1 back restores its row as unchanged, with class none, and drops
            // Bom2Rev1.
            Assert.Contains("<tr class=\"none\" data-revision=\"" + Bom1Rev1, conf);
            Assert.DoesNotContain(Bom2Rev1, conf);
            Assert.False((bool)Json(client, "/Home/AddConfigItemsToConf", "confGuid", "unknown", "revisionGuids", Bom1Rev1)["success"]);
        }

        [Fact]
        public void RequiredFlagIsCreatedSetThenFlips()
        {
            var client = program.SignIn("admin", "admin");
            // With no required parameter yet, the first toggle creates it set to true, and the
            // second call flips it to false.
            Assert.True((bool)Json(client, "/Home/ChangeConfigItemsRequiredParam", "confGuid", Stored, "revisionGuid", Bom1Rev1)["isRequired"]);
            Assert.Contains("class=\"toggle-required\" checked", Configuration(client, Stored));
            Assert.False((bool)Json(client, "/Home/ChangeConfigItemsRequiredParam", "confGuid", Stored, "revisionGuid", Bom1Rev1)["isRequired"]);
        }

        [Fact]
        public void RemovedItemIsMarkedForDeletionAndDeletedOnSave()
        {
            var client = program.SignIn("admin", "admin");
            var guid = Create(client, "Item removed");
            Json(client, "/Home/AddConfigItemsToConf", "confGuid", guid, "revisionGuids", DocRev);
            Json(client, "/Home/SaveConfiguration", "guid", guid);
            // jane's fresh session sees the item, so the save reached the service.
            Assert.Contains(DocRev, Configuration(program.SignIn("jane", "jane"), guid));

            Assert.True((bool)Json(client, "/Home/RemoveConfigItemFromConf", "confGuid", guid, "revisionGuid", DocRev)["success"]);
            var conf = Configuration(client, guid);
            Assert.DoesNotContain(DocRev, conf);
            // Removal hides the row at once and marks the configuration not saved, while the
            // service keeps the item until the next save.
            Assert.Contains("(not saved)", conf);
            Json(client, "/Home/SaveConfiguration", "guid", guid);
            Assert.DoesNotContain(DocRev, Configuration(program.SignIn("jane", "jane"), guid));
        }

        [Fact]
        public void NewRoleIsDroppedOutrightAndStoredRoleIsMarkedForDeletion()
        {
            var client = program.SignIn("admin", "admin");
            Assert.Contains("id=\"RoleForm\"", client.GetStringAsync("/Home/AddVaultRole").Result);
            var guid = Create(client, "Roles removed");
            Json(client, "/Home/AddRoleToConf", "confGuid", guid, "roleGuid", Engineers);
            Json(client, "/Home/SaveConfiguration", "guid", guid);
            // Engineers is now stored, while Purchasing exists only in this session.
            Json(client, "/Home/AddRoleToConf", "confGuid", guid, "roleGuid", Purchasing);
            Assert.Contains("Purchasing <a", Configuration(client, guid));
            // The unsaved Purchasing is dropped outright and the stored Engineers is marked for
            // deletion. Both vanish from the view, and Engineers leaves the service on save.
            Json(client, "/Home/RemoveRoleFromConf", "confGuid", guid, "roleGuid", Purchasing);
            Json(client, "/Home/RemoveRoleFromConf", "confGuid", guid, "roleGuid", Engineers);
            var conf = Configuration(client, guid);
            Assert.DoesNotContain("Purchasing <a", conf);
            Assert.DoesNotContain("Engineers <a", conf);
            Json(client, "/Home/SaveConfiguration", "guid", guid);
            Assert.DoesNotContain("Engineers <a", Configuration(program.SignIn("jane", "jane"), guid));
        }

        [Fact]
        public void SaveStoresTheConfigurationWithItsItemsAndRolesAndReturnsWarnings()
        {
            var client = program.SignIn("admin", "admin");
            var guid = Create(client, "Saved");
            var saved = Json(client, "/Home/SaveConfiguration", "guid", guid);
            Assert.Equal("Ok", (string)saved["status"]);
            // Saving an empty configuration succeeds but warns; the warning text has exactly one
            // newline, so it splits into two parts.
            Assert.Equal(2, ((string)saved["warnings"]).Split('\n').Length);

            Json(client, "/Home/AddConfigItemsToConf", "confGuid", guid, "revisionGuids", DocRev);
            Json(client, "/Home/AddRoleToConf", "confGuid", guid, "roleGuid", Purchasing);
            Json(client, "/Home/ChangeConfigItemsRequiredParam", "confGuid", guid, "revisionGuid", DocRev);
            // With an item, a role and a required flag added, the save gives no warnings.
            Assert.Equal(string.Empty, (string)Json(client, "/Home/SaveConfiguration", "guid", guid)["warnings"]);
            var fresh = Configuration(program.SignIn("jane", "jane"), guid);
            Assert.Contains("Purchasing <a", fresh);
            Assert.Contains("class=\"toggle-required\" checked", fresh);
            Assert.DoesNotContain("(not saved)", fresh);

            var error = Json(client, "/Home/SaveConfiguration", "guid", "unknown");
            Assert.Equal("Error", (string)error["status"]);
            // An unknown guid gives status Error, with the message carried in warnings.
            Assert.Equal("Configuration not found!", (string)error["warnings"]);
        }

        [Fact]
        public void CancelDropsEditsAndTellsWhetherTheConfigurationWasNew()
        {
            var client = program.SignIn("admin", "admin");
            var guid = Create(client, "Never saved");
            // Cancelling a never-saved configuration reports it as new.
            Assert.True((bool)Json(client, "/Home/CancelEditingConfiguration", "guid", guid)["isnew"]);
            Json(client, "/Home/EditConf", "guid", Stored, "hrid", "Discarded", "description", "");
            Assert.False((bool)Json(client, "/Home/CancelEditingConfiguration", "guid", Stored)["isnew"]);
            // Cancelling a stored configuration reports false and drops the unsaved rename.
            Assert.DoesNotContain("Discarded", Configuration(client, Stored));
        }

        [Fact]
        public void RemoveDeletesFromTheServiceOnlyWhatItHas()
        {
            var client = program.SignIn("admin", "admin");
            var guid = Create(client, "Removed");
            Json(client, "/Home/SaveConfiguration", "guid", guid);
            // A saved configuration is deleted from the service, so jane's list no longer has it.
            Assert.Equal("Ok", (string)Json(client, "/Home/RemoveConfiguration", "guid", guid)["status"]);
            Assert.DoesNotContain(guid, Text(program.SignIn("jane", "jane"), "/Home/GetConfigurations"));
            var unsaved = Create(client, "Unsaved");
            // An unsaved configuration isn't on the service, yet removing it still answers Ok and
            // drops it from this session's list.
            Assert.Equal("Ok", (string)Json(client, "/Home/RemoveConfiguration", "guid", unsaved)["status"]);
            Assert.DoesNotContain(unsaved, Text(client, "/Home/GetConfigurations"));
        }
    }
}
