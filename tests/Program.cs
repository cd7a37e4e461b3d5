/*
 * Runs the web program under test as a child process through run.sh and gives tests HTTP helpers
 * against it. The constructor walks up from the test binaries to the directory holding run.sh,
 * starts the command with the port in an environment variable, and polls sign-in until it
 * succeeds. Each subclass picks a command and port. The collection definitions make xUnit create
 * one instance per collection and share it among that collection's test classes. Dispose sends
 * SIGTERM and waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>A program started with the README's start command on its own port, with a signed-in client.</summary>
    public abstract class Program : IDisposable
    {
        private readonly Process process;
        private readonly string root;

        protected Program(string command, string portVariable, int port)
        {
            root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one parent per pass; TrimEnd stops a trailing slash from making
            // GetDirectoryName return the same directory again.
            while (!File.Exists(Path.Combine(root, "run.sh")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            BaseUrl = "http://127.0.0.1:" + port;
            var start = new ProcessStartInfo("bash", "run.sh " + command) { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["NO_BUILD"] = "1";
            start.EnvironmentVariables[portVariable] = port.ToString();
            process = Process.Start(start);
            // Polls every 2 seconds. Sign-in failures are swallowed while i is below 60, so the
            // 61st failure, after roughly two minutes, leaves the constructor.
            for (var i = 0; Client == null; i++)
            {
                Thread.Sleep(2000);
                try
                {
                    Client = SignIn("admin", "admin");
                }
                catch (Exception) when (i < 60)
                {
                }
            }
        }

        public string BaseUrl { get; private set; }

        public HttpClient Client { get; private set; }

        public string SeedFile(string name)
        {
            return Path.Combine(root, "stubs", "seed", "files", name);
        }

        public HttpClient NewClient(CookieContainer cookies = null)
        {
            // Redirects are not followed, so an unauthenticated redirect surfaces as a non-200
            // status. Each client gets its own cookies unless a container is passed in.
            return new HttpClient(new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(BaseUrl)
            };
        }

        /// <summary>Signs in through the login page; throws unless the start page then renders.</summary>
        public HttpClient SignIn(string userName, string password)
        {
            var client = NewClient();
            // The login response itself is not checked; the session cookie it sets is what lets
            // the GET of / return 200.
            Post(client, "/Login", "UserName", userName, "Password", password, "ReturnUrl", "/");
            var page = client.GetAsync("/").Result;
            if (page.StatusCode != HttpStatusCode.OK)
                throw new InvalidOperationException("not signed in: " + page.StatusCode);
            return client;
        }

        public static HttpResponseMessage Post(HttpClient client, string path, params string[] form)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // form holds names and values in turn, so it needs an even length; a repeated name
            // stays a separate pair.
            for (var i = 0; i < form.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(form[i], form[i + 1]));
            return client.PostAsync(path, new FormUrlEncodedContent(pairs)).Result;
        }

        public string Get(string path)
        {
            // Always uses the admin client and fails the test on any status other than 200.
            var response = Client.GetAsync(path).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public string Html(string path, params string[] form)
        {
            var response = Post(Client, path, form);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public JToken Json(string path, params string[] form)
        {
            return JToken.Parse(Html(path, form));
        }

        public void Dispose()
        {
            // kill -TERM asks the process to stop; the code then waits at most 20 seconds for it
            // to exit.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(20000);
        }
    }

    public class VaultExplorerProgram : Program
    {
        /// <summary>
        /// The port reaches run.sh through VE_PORT; the TC2 program uses 18081, so the two programs
        /// use different ports.
        /// </summary>
        public VaultExplorerProgram() : base("vaultexplorer", "VE_PORT", 18080)
        {
        }
    }

    public class Tc2Program : Program
    {
        public Tc2Program() : base("tc2", "TC2_PORT", 18081)
        {
        }
    }

    /// <summary>
    /// Test classes marked with this collection name share one VaultExplorerProgram and do not run
    /// in parallel with each other.
    /// </summary>
    [CollectionDefinition("VaultExplorer")]
    public class VaultExplorerCollection : ICollectionFixture<VaultExplorerProgram>
    {
    }

    [CollectionDefinition("TC2")]
    public class Tc2Collection : ICollectionFixture<Tc2Program>
    {
    }
}
