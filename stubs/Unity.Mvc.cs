// Stand-in for Unity.Mvc3 and Unity.Mvc4 (not served by any registry): an MVC dependency resolver over
// the real Unity 3 container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Microsoft.Practices.Unity;

namespace Unity.Mvc4
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer container;

        public UnityDependencyResolver(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>Resolves what is registered or constructible; answers null otherwise, so MVC uses its defaults.</summary>
        public object GetService(Type serviceType)
        {
            if (!container.IsRegistered(serviceType) && (serviceType.IsAbstract || serviceType.IsInterface))
                return null;
            try
            {
                return container.Resolve(serviceType);
            }
            catch (ResolutionFailedException)
            {
                return null;
            }
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return container.ResolveAll(serviceType).ToList();
        }
    }
}

namespace Unity.Mvc3
{
    public class UnityDependencyResolver : Unity.Mvc4.UnityDependencyResolver
    {
        public UnityDependencyResolver(IUnityContainer container) : base(container)
        {
        }
    }
}
