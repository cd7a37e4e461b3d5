/*
 * A Unity lifetime manager that keeps one object per HTTP request in HttpContext.Current.Items,
 * keyed by T's assembly-qualified name. All registrations that use the same T share one slot, and
 * every call needs a current HTTP context.
 */
using System;
using System.Web;
using Microsoft.Practices.Unity;

namespace VaultExplorer.IoC
{
    public class HttpContextLifetimeManager<T> : LifetimeManager, IDisposable
    {
        public void Dispose()
        {
            RemoveValue();
        }

        public override object GetValue()
        {
            return HttpContext.Current.Items[typeof(T).AssemblyQualifiedName];
        }

        public override void RemoveValue()
        {
            HttpContext.Current.Items.Remove(typeof(T).AssemblyQualifiedName);
        }

        public override void SetValue(object newValue)
        {
            HttpContext.Current.Items[typeof(T).AssemblyQualifiedName] = newValue;
        }
    }
}
