/*
 * Zips the child revisions of a parent revision into a stream and rewrites localhost URLs to this
 * machine's host name; also holds fixed shared-with-me folder values.
 */
using System.IO;
using Melnotro.Sdk.DxpAppServer;
using VaultExplorer.Models;
using System.Net;
using System;
using Ionic.Zip;

namespace VaultExplorer.Classes
{
    public static class Utils
    {
        public static string SharedWithMeFolderGuid = "ABD8DBAB-2E14-4439-8CBB-43548F1CFB43";
        public static string SharedWithMeFolderImageName = "861DF1C7-58E5-4615-802A-9BAEDDA38FAA";
        public static string SharedWithMeFolderHrid = "Shared with me";
        public static string SharedWithMeFolderDescription = "[No Description]";

        public static void DownloadChildRevisions(Stream stream, IVaultRepository repository, string revisionGuid)
        {
            // Null becomes empty and each single quote is doubled for the quoted filter literal,
            // so a'b becomes a''b.
            var safeRevisionGuid = (revisionGuid ?? string.Empty).Replace("'", "''");
            var links = repository.GetItemRevisionLinks(string.Format("ParentItemRevisionGUID = '{0}'", safeRevisionGuid));

            using (var zip = new ZipFile())
            {
                foreach (var link in links)
                {
                    var downloadUrl = UrlReplaceLocalhost(repository.GetItemRevisionDownloadUrl(link.ChildItemRevisionGUID));
                    // Children without an HRID get a random GUID as entry name.
                    var hrid = string.IsNullOrEmpty(link.HRID) ? Guid.NewGuid().ToString() : link.HRID;
                    // Each download is held whole in memory.
                    zip.AddEntry(hrid + ".zip", new WebClient().DownloadData(downloadUrl));
                }
                zip.Save(stream);
            }
        }

        public static string UrlReplaceLocalhost(string url)
        {
            UriBuilder builder = new UriBuilder(url);
            if (builder.Host.ToUpper().Contains("LOCALHOST"))
            {
                builder.Host = System.Net.Dns.GetHostName();
            }
            return builder.Uri.ToString();
        }
        
    }
}
