using System;

namespace Logic.Infrastructure
{
    /// <summary>
    /// The services' way to the container. The host initialises it once, at start, with the resolver
    /// (new UnityDependencyResolver()), before any service is resolved.
    /// </summary>
    public static class IoC
    {
        private static IDependencyResolver resolver;

        public static void Initialize(IDependencyResolver dependencyResolver)
        {
            resolver = dependencyResolver;
        }

        public static T Resolve<T>()
        {
            if (resolver == null)
            {
                throw new InvalidOperationException("IoC is not initialised: the host calls IoC.Initialize first.");
            }
            return resolver.Resolve<T>();
        }
    }
}
