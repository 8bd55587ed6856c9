/*
 * Adapts a Unity container to the Common Service Locator API; the base class routes single and
 * all-instance lookups to the two overrides, which pass type and key straight to the container.
 */
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using Unity;

namespace Logic.Infrastructure
{
    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _unityContainer;

        public UnityServiceLocator(IUnityContainer unityContainer)
        {
            _unityContainer = unityContainer;
        }

        protected override object DoGetInstance(
            Type serviceType, string key)
        {
            return _unityContainer.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(
            Type serviceType)
        {
            return _unityContainer.ResolveAll(serviceType);
        }
    }
}
