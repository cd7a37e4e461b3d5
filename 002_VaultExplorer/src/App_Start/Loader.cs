/*
 * Loads an assembly from a file path, callable across application domains through
 * MarshalByRefObject.
 */
using System;
using System.Reflection;
 
namespace VaultExplorer.App_Start
{
    public class Loader : MarshalByRefObject
    {
        public Assembly LoadPlugin(string path)
        {
            Assembly assembly = null;

            assembly = Assembly.LoadFrom(path);

            return assembly;
        }
    }
}
