/*
 * Declares a dependency container abstraction. It covers resolving one or all implementations of a
 * type, with or without extra arguments; releasing and disposing resolved objects; installing
 * registrations from an assembly; and choosing a preferred implementation. It also has
 * late-resolution calls, and a hook interface whose method receives the container itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace ElviDex.Common.Container
{
    /// <summary>
    /// The container every host builds; the underlying container is handed in as object, which keeps
    /// this library free of Castle.
    /// </summary>
    public interface IIocContainer
    {
        object GetContainer();
        void SetContainer(object container);
        void Release(object obj);
        void DisposeAndRelease(object obj);
        T Resolve<T>();
        T TryResolve<T>();
        /// <summary>
        /// The overloads that take an object o or arguments pass extra values into the resolution;
        /// what shape those values must have is left to the implementation.
        /// </summary>
        T Resolve<T>(object o);
        object Resolve(Type type);
        object Resolve(Type type, object o);
        void ReleaseAll(IEnumerable objs);
        void DisposeAndReleaseAll(IEnumerable objs);
        Array ResolveAll(Type type);
        Array ResolveAll(Type type, object arguments);
        void InstallFromAssembly(string assemblyName);
        void InstallFromAssembly(Assembly assembly);
        IEnumerable<T> ResolveAll<T>();
        IEnumerable<T> ResolveAll<T>(object arguments);
        IComponentDisposer<T> ResolveAllDisposable<T>();
        IEnumerable<Type> AvailableTypes { get; }
        void SetPreferredImplementation(Type abstraction, Type preferredImplementation);
        IEnumerable<T> ResolveAllImplementationsOf<T>();
        IEnumerable<Type> RegisterTypedFactories();
        void ResolveLateDependencies();
        void ResolveLateDependenciesForObject(object obj);
    }

    /// <summary>
    /// Holds a resolved set of components and is disposable, so a using block can bound their
    /// lifetime.
    /// </summary>
    public interface IComponentDisposer<T> : IDisposable
    {
        IEnumerable<T> Components { get; }
    }

    public interface INeedsLateDependencyResolving
    {
        void ResolveLateDependencies(IIocContainer container);
    }
}
