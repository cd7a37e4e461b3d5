/*
 * Builds a model holding a vault item, one of its revisions and the parent folders of that
 * revision's folder, starting from either an item GUID or a revision GUID. Each factory looks up
 * the missing half through the repository and throws a plain Exception when the item or revision
 * cannot be found. Both then fill the folder dictionary through GetParentFolders, using the
 * revision's FolderGUID rather than anything on the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Sdk.DxpAppServer;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
    public class SingleRevisionViewModel
    {
        public VaultItem Item { get; set; }
        public VaultItemRevision Revision { get; set; }
        public Dictionary<string, string> ParentFolderList { get; set; }

        public static SingleRevisionViewModel CreateByItemGuid(string itemGuid, IVaultRepository vaultRepository)
        {
            var viewModel = new SingleRevisionViewModel();
            var item = vaultRepository.GetItemByGuid(itemGuid);
            if (item == null)
            {
                throw new Exception("Item not found!");
            }
            var revision = item.EffectiveRevision();

            // Without an effective revision, the last entry of the Revisions collection is taken
            // in the collection's own order; an item with no revisions at all throws instead.
            if (revision == null)
            {
                if (item.Revisions == null || !item.Revisions.Any())
                {
                    throw new Exception("Revision not found!");
                }
                revision = item.Revisions.Last();
            }

            //get all parent folders
            var dictionary = new Dictionary<string, string>();
            vaultRepository.GetParentFolders(revision.FolderGUID, dictionary);
            viewModel.Item = item;
            viewModel.Revision = revision;
            viewModel.ParentFolderList = dictionary;

            return viewModel;
        }
        public static SingleRevisionViewModel CreateByRevisionGuid(string revisionGuid, IVaultRepository vaultRepository)
        {
            var viewModel = new SingleRevisionViewModel();
            var revision = vaultRepository.GetItemRevisionByGuid(revisionGuid);
            if (revision == null)
            {
                throw new Exception("Revision not found!");

            }
            // The item is looked up from the revision's ItemGUID, so this model always pairs a
            // revision with its own item.
            var item = vaultRepository.GetItemByGuid(revision.ItemGUID);
            if (item == null)
            {
                throw new Exception("Item not found!");
            }

            //get all parent folders
            var dictionary = new Dictionary<string, string>();
            vaultRepository.GetParentFolders(revision.FolderGUID, dictionary);
            viewModel.Item = item;
            viewModel.Revision = revision;
            viewModel.ParentFolderList = dictionary;

            return viewModel;
        }
    }
}
