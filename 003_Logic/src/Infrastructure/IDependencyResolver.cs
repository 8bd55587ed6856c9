/*
 * Abstracts a container: register or inject instances, then resolve by type, by name, or every
 * implementation of T.
 */
using System;
using System.Collections.Generic;

namespace Logic.Infrastructure
{
    public interface IDependencyResolver
    {
		void Register<T>(T instance);
		void Inject<T>(T existing);
		T Resolve<T>(Type type);
		T Resolve<T>(Type type, string name);
        T Resolve<T>();
        T Resolve<T>(string name);
        IEnumerable<T> ResolveAll<T>();
    }
}
