/*
 * Converts between a vault object's access control list and a sharing form model. Create reads a
 * folder's ACL entries through the repository and splits them into an organization-wide sharing
 * level and a list of user and group trustees. Save does the reverse: it builds a fresh entry list
 * from the posted trustees and level and writes it back with one SetACLEntries call. The two
 * methods share no state but use the same mapping of permission values 1 and 15, so any other
 * value read by Create is written back as one of these two.
 */
using System.Collections.Generic;
using System.Web.Security;
using Melnotro.Sdk.DxpAppServer;
using Melnotro.Sdk.DxpAppServer.Web;
using VaultServiceProxy = Melnotro.Sdk.DxpAppServer.VaultServiceProxy;
using VaultExplorer.Classes;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
    public class ShareViewModel
    {
        public string ObjectGuid { get; set; }
        /// <summary>
        /// 0 means no organization entry was found. 1 means an organization entry with permission
        /// 1, and 2 means one with any other permission value; Save turns 1 and 2 back into 1 and
        /// 15.
        /// </summary>
        public int SharingLevel { get; set; }
        public bool ApplyToChildren { get; set; }
        public List<Trustee> Trustees;

        /// <summary>
        /// Protected, so instances come from Create; these defaults (level 0, no trustees, apply to
        /// children) remain for a folder with no organization, user or group entries.
        /// </summary>
        protected ShareViewModel()
        {
            Trustees = new List<Trustee>();
            SharingLevel = 0;
            ApplyToChildren = true;
        }

        public static ShareViewModel Create(string FolderGUID, IVaultRepository vaultRepository)
        {
            //get info about current account
            var currentAccount = (Membership.Provider as IDSMembershipProvider).GetAccountInfo();

            //fill the main properties of view model
            var result = new ShareViewModel();
            result.ObjectGuid = FolderGUID;

            //get list of trustees
            var aclEntryList = new VaultServiceProxy._TACLEntryList();
            vaultRepository.GetACLEntries(FolderGUID, aclEntryList);

            //determine and set sharing level
            foreach (VaultServiceProxy.TACLEntry aclEntry in aclEntryList)
            {
                // If several organization entries exist, the last one read decides the level.
                if (aclEntry.UserScopeMode == VaultServiceProxy.TACLUserScopeMode.usmOrganization)
                {
                    result.SharingLevel = (aclEntry.AllowPermissions == 1) ? 1 : 2;
                }

                //add all user/groups to the trustees list
                if (aclEntry.UserScopeMode == VaultServiceProxy.TACLUserScopeMode.usmUser || aclEntry.UserScopeMode == VaultServiceProxy.TACLUserScopeMode.usmGroup)
                {
                    // Only an entry with exactly permission 15 is marked editable; a trustee read
                    // with any other value is written back by Save as 1.
                    result.Trustees.Add(new Trustee
                    {
                        Guid = aclEntry.UserScope,
                        Name = aclEntry.DisplayName,
                        IsGroup = aclEntry.UserScopeMode == VaultServiceProxy.TACLUserScopeMode.usmGroup ? 1 : 0,
                        CanEdit = (aclEntry.AllowPermissions == 15)
                    });
                }
            }

            return result;
        }

        public static string Save(string objectGuid,string objectType, int sharingLevel, Trustee[] trusteesList, bool applyToChildren, IVaultRepository vaultRepository)
        {
            // A null list is treated as empty, so only the organization entry, if any, goes into
            // the list.
            if (trusteesList == null)
                trusteesList = new Trustee[0];

            //create list of trustees
            var aclEntryList = new VaultServiceProxy._TACLEntryList(); 
            //add trustees to the list
            foreach (var item in trusteesList)
            {
                aclEntryList.Add(new VaultServiceProxy.TACLEntry 
                {
                    AllowPermissions = item.CanEdit ? 15 : 1,
                    UserScope = item.Guid,
                    UserScopeMode = (item.IsGroup==1)?VaultServiceProxy.TACLUserScopeMode.usmGroup:VaultServiceProxy.TACLUserScopeMode.usmUser
                });
            }

            // Levels other than 1 and 2, such as the default 0, add no organization entry to the
            // list.
            switch (sharingLevel)
            {
                case 1: {
                    aclEntryList.Add(new VaultServiceProxy.TACLEntry 
                    {
                        AllowPermissions = 1,
                        UserScope = (Membership.Provider as IDSMembershipProvider).CurrentOrganizationID,
                        UserScopeMode = VaultServiceProxy.TACLUserScopeMode.usmOrganization 
                    });
                    break;
                }
                case 2: {
                    aclEntryList.Add(new VaultServiceProxy.TACLEntry 
                    {
                        AllowPermissions = 15,
                        UserScope = (Membership.Provider as IDSMembershipProvider).CurrentOrganizationID,
                        UserScopeMode = VaultServiceProxy.TACLUserScopeMode.usmOrganization 
                    });
                    break;
                }
            }

            var result = string.Empty;
            // The message filled in by the repository is returned to the caller unchanged.
            vaultRepository.SetACLEntries(objectGuid, objectType, applyToChildren, aclEntryList, out result);

            return result;

        }

    }
}
