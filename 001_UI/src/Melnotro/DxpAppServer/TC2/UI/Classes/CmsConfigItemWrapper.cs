/*
 * Pairs a CMS_CONFIGITEM with a comment and exposes two of the item's revision values, returning
 * an empty string for each when no item is set.
 */
using System;

namespace Melnotro.DxpAppServer.TC2.UI.Classes
{
    public class CmsConfigItemWrapper
    {
        public CMS_CONFIGITEM ConfigItem { get; set; }

        public string Comment { get; set; }

        /// <summary>
        ///     Гуид, который уникальным образом закрепляет объект за определенной ревизией.
        /// </summary>
        public string Guid
        {
            get{
                // Without this check, reading the property before ConfigItem is assigned would
                // throw a NullReferenceException.
                if (ConfigItem == null)
                {
                    return string.Empty;
                }

                return ConfigItem.VAULTREVISIONGUID;
            }
        }

        /// <summary>
        /// Uses the same empty-string fallback as Guid, but for the revision's HRID.
        /// </summary>
        public string VaultRevisionHrid
        {
            get
            {
                if (ConfigItem == null)
                {
                    return string.Empty;
                }

                return ConfigItem.VAULTREVISIONHRID;
            }
        }
    }
}
