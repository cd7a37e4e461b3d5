/*
 * Reads two properties, PluginVisibleName and ContentTypes, from an object of any type through
 * reflection, so callers can use a plugin through IAspectPluginWrapper without a compile-time
 * reference to its class. Instance must be set first, because each getter checks it and throws
 * ApplicationException when it is null.
 */
using System;
using System.Collections.Generic;

namespace VaultExplorer.Interfaces
{
    public class AspectPluginWrapper : IAspectPluginWrapper
    {
        public object Instance { get; set; }

        private void CheckInstance()
        {
            if (Instance == null)
            {
                throw new ApplicationException("Object is null (AspectPluginWrapper)!");
            }
        }

        public string PluginVisibleName
        {
            get
            {
                CheckInstance();
                return (string) Instance.GetType().GetProperty("PluginVisibleName").GetValue(Instance, null);
            }
        }

        public List<string> ContentTypes
        {
            get
            {
                CheckInstance();
                return (List<string>) Instance.GetType().GetProperty("ContentTypes").GetValue(Instance, null);
            }
        }
    }
}
