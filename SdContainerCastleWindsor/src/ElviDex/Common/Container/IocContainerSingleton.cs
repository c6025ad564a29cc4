/*
 * Wraps a Castle Windsor container behind IIocContainer. SetContainer must supply the Windsor
 * container before any resolve or install call, because the constructor only prepares the list of
 * installed assembly names. Assemblies are scanned by a naming convention. A class is registered
 * when it implements an interface whose name, minus its leading I, appears in the class name; it
 * is a singleton when its own name ends in Singleton or Factory, and transient otherwise. The
 * recorded assembly names feed the cached InstalledAssemblies and AvailableTypes lists, which
 * drive the searches for implementations, typed factory interfaces and objects needing late
 * dependency resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ElviDex.Common.Container;

namespace ElviDex.Common.Container
{
    /// <summary>
    /// Pairs a resolved set of components with the container that produced them, so a using block
    /// over ResolveAllDisposable can dispose and release them all in one step.
    /// </summary>
    class ComponentDisposer<T> : IComponentDisposer<T>
    {
        IIocContainer Container;

        public IEnumerable<T> Components { get; private set; }

        public ComponentDisposer(IEnumerable<T> components, IIocContainer container)
        {
            this.Components = components;
            this.Container = container;
        }

        public void Dispose()
        {
            // Disposes every component that implements IDisposable, then releases each one to the
            // container.
            Container.DisposeAndReleaseAll(this.Components);
        }
    }

    /// <summary>
    /// Windsor handler selector that, for one service type, picks the registered component whose
    /// implementation type is exactly the preferred one.
    /// </summary>
    class RegistrationHandlerSelector : IHandlerSelector
    {
        public Type Abstraction { get; set; }
        public Type Implementation { get; set; }

        public RegistrationHandlerSelector(Type abstraction, Type preferredImplementation)
        {
            this.Abstraction = abstraction;
            this.Implementation = preferredImplementation;
        }

        public bool HasOpinionAbout(string key, Type service)
        {
            // Only requests for the exact abstraction type are handled here; requests for any
            // other service, including types derived from it, are left to the kernel.
            return service == Abstraction;
        }

        public IHandler SelectHandler(string key, Type service, IHandler[] handlers)
        {
            // Returns null when no registered handler has the preferred implementation type.
            return handlers.Where(handler => handler.ComponentModel.Implementation == Implementation).FirstOrDefault();
        }
    }

    public class IocContainerSingleton : IIocContainer
    {
        public IocContainerSingleton()
        {
            InstalledAssemblyNames = new List<string>();
        }

        /// <summary>
        /// Null until SetContainer is called; every resolve, release and install call goes through
        /// it.
        /// </summary>
        IWindsorContainer Container { get; set; }

        public object GetContainer()
        {
            return Container;
        }

        public void SetContainer(object container)
        {
            Container = (IWindsorContainer)container;
        }

        public void Release(object obj)
        {
            Container.Release(obj);
        }

        public void DisposeAndRelease(object obj)
        {
            if (obj is IDisposable)
                ((IDisposable)obj).Dispose();

            // Dispose runs before Release, so the object is already disposed when the container
            // lets go of it.
            Container.Release(obj);
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public T TryResolve<T>()
        {
            try
            {
                return Container.Resolve<T>();
            }
            catch
            {
                // Any exception from Windsor, such as a missing registration or a failing
                // dependency, ends here, so callers get null for reference types and the zero
                // value for value types.
                return default(T);
            }
        }

        public T Resolve<T>(object o)
        {
            // The public properties of o become named arguments; for example, new { id = 5 }
            // supplies 5 to a constructor parameter named id.
            return Container.Resolve<T>(Arguments.FromProperties(o));
        }

        public object Resolve(Type type)
        {
            return Container.Resolve(type);
        }

        public object Resolve(Type type, object o)
        {
            return Container.Resolve(type, Arguments.FromProperties(o));
        }

        public void ReleaseAll(System.Collections.IEnumerable objs)
        {
            foreach (var c in objs)
                Release(c);
        }

        public void DisposeAndReleaseAll(System.Collections.IEnumerable objs)
        {
            foreach (var c in objs)
            {
                if (c is IDisposable)
                    ((IDisposable)c).Dispose();
            }

            // objs is enumerated twice, once to dispose and once here to release, so a lazily
            // computed sequence is evaluated twice.
            this.ReleaseAll(objs);
        }

        public Array ResolveAll(Type type)
        {
            return Container.ResolveAll(type);
        }

        public Array ResolveAll(Type type, object arguments)
        {
            return Container.ResolveAll(type, Arguments.FromProperties(arguments));
        }

        private List<string> InstalledAssemblyNames { get; set; }
        public void InstallFromAssembly(string assemblyName)
        {
            // The check uses the exact string given, so a short name and a full name for the same
            // assembly are tracked as separate entries.
            if (InstalledAssemblyNames.Contains(assemblyName))
                return;

            try
            {
                Install(Container, Classes.From(LoadableExportedTypes(Assembly.Load(assemblyName))));
            }
            catch
            {
            }

            // The name is recorded even when loading or registration threw, so a later call with
            // the same name returns without retrying.
            InstalledAssemblyNames.Add(assemblyName);
        }

        public void InstallFromAssembly(Assembly assembly)
        {
            string assemblyName = assembly.FullName;
            if (InstalledAssemblyNames.Contains(assemblyName))
                return;

            try
            {
                Install(Container, Classes.From(LoadableExportedTypes(assembly)));
            }
            catch
            {
            }

            InstalledAssemblyNames.Add(assemblyName);
        }

        private bool ImplementsMatchingInterface(Type type)
        {
            // The class name is passed as the filter criterion, and MatchingInterfaceFilter checks
            // it against each implemented interface.
            return type.FindInterfaces(MatchingInterfaceTypeFilter, type.Name).Length != 0;
        }

        /// <summary>
        /// The public types of the assembly that this runtime can load, as Classes.FromAssembly would
        /// take them.
        /// </summary>
        IEnumerable<Type> LoadableExportedTypes(Assembly assembly)
        {
            return GetTypesFromAssembly(assembly).Where(type => type.IsVisible && Loads(type));
        }

        /// <summary>
        /// False for a type this runtime cannot load (under Mono: a class with a field of a WPF
        /// type). It is left out, so it neither stops the registration of the other types of its
        /// assembly nor the scans over the available types.
        /// </summary>
        static bool Loads(Type type)
        {
            try
            {
                // The call forces the runtime to load the type; a type it cannot load throws
                // TypeLoadException here.
                return typeof(object).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>
        /// Matches when the interface name without its first letter occurs anywhere in the class
        /// name. For class OrderService, IOrderService gives OrderService and matches, IService
        /// gives Service and also matches, while IDisposable gives Disposable and does not.
        /// </summary>
        static bool MatchingInterfaceFilter(Type typeObj, Object name)
        {
            // does it start with "I"
            if (!typeObj.Name.StartsWith("I"))
                return false;

            // does "interface name - I" match "type name"?
            if (((string)name).Contains(typeObj.Name.Substring(1)))
                return true;

            // fallback - no match
            return false;
        }

        private bool RegisterAsSingleton(Type type)
        {
            // For example, CacheSingleton and ReportFactory become singletons, while ReportBuilder
            // stays transient.
            return type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory");
        }

        /// <summary>
        /// The two registrations split the matching types by RegisterAsSingleton, so each type is
        /// registered under its default interfaces with exactly one lifestyle.
        /// </summary>
        private void Install(IWindsorContainer container, FromDescriptor descriptor)
        {
            container.Register(
                descriptor
                    .Where(type => !RegisterAsSingleton(type) && ImplementsMatchingInterface(type))
                    .WithService.DefaultInterfaces()
                    .Configure(c => c.LifestyleTransient()));

            container.Register(
                descriptor
                    .Where(type => RegisterAsSingleton(type) && ImplementsMatchingInterface(type))
                    .WithService.DefaultInterfaces()
                    .Configure(c => c.LifestyleSingleton()));
        }

        public IEnumerable<T> ResolveAll<T>()
        {
            // The Array from Windsor is converted with as, so the result is null if it is not an
            // IEnumerable<T>.
            return this.ResolveAll(typeof(T)) as IEnumerable<T>;
        }

        public IComponentDisposer<T> ResolveAllDisposable<T>()
        {
            return new ComponentDisposer<T>(this.ResolveAll<T>(), this);
        }

        public IEnumerable<T> ResolveAll<T>(object arguments)
        {
            return this.ResolveAll(typeof(T), arguments) as IEnumerable<T>;
        }

        IEnumerable<Type> GetTypesFromAssembly(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Keeps the types that did load.
                return e.Types.Where(t => t != null);
            }
            catch { }

            // Any other failure yields no types instead of an exception.
            return new List<Type>();
        }

        static TypeFilter MatchingInterfaceTypeFilter = new TypeFilter(MatchingInterfaceFilter);
        IEnumerable<Assembly> InstalledAssemblies_;
        private IEnumerable<Assembly> InstalledAssemblies
        {
            get
            {
                if (InstalledAssemblies_ == null)
                {
                    // Names match by prefix, so an installed name Foo selects Foo, Version=... and
                    // also Foo.Bar. The list is built on first read and kept, so assemblies
                    // installed later do not appear.
                    InstalledAssemblies_ = AppDomain.CurrentDomain.GetAssemblies()
                        .Where
                        (
                            a => InstalledAssemblyNames.Where
                            (
                                ia => a.FullName.StartsWith(ia)
                            ).Count() > 0
                        ).ToList();
                }
                return InstalledAssemblies_;
            }
        }

        IEnumerable<Type> AvailableTypes_;
        public IEnumerable<Type> AvailableTypes
        {
            get
            {
                if (AvailableTypes_ == null)
                {
                    // Built once from InstalledAssemblies, dropping types that fail to load;
                    // installs made after the first read do not change it.
                    AvailableTypes_ = InstalledAssemblies.SelectMany(GetTypesFromAssembly).Where(Loads).ToList();
                }
                return AvailableTypes_;
            }
        }

        public void SetPreferredImplementation(Type abstraction, Type preferredImplementation)
        {
            // A preferred type that does not implement or derive from the abstraction is ignored
            // without error.
            if (!abstraction.IsAssignableFrom(preferredImplementation))
                return; // preferred implementation must be assignable to abstraction

            // Add handler selector
            var selector = new RegistrationHandlerSelector(abstraction, preferredImplementation);
            // Each call adds another selector to the kernel.
            this.Container.Kernel.AddHandlerSelector(selector);
        }

        public IEnumerable<T> ResolveAllImplementationsOf<T>()
        {
            Type typeToFind = typeof(T);
            // Collects the full names of every available non-interface type assignable to T, other
            // than T itself. Each name is then used as the component key, which under Windsor's
            // default naming is the implementation's full name; a type not registered under that
            // key makes Resolve throw.
            List<string> ks = AvailableTypes.Where(t => typeToFind.IsAssignableFrom(t) && t != typeToFind && !t.IsInterface).Select(t => t.FullName).ToList();

            List<T> res = new List<T>();
            //do this after we've enumerated the list ks
            foreach (var k in ks)
                res.Add((T)Container.Resolve(k, typeToFind));

            return res;
        }

        public IEnumerable<Type> RegisterTypedFactories()
        {
            List<Type> Factories = AvailableTypes.Where(t => t.IsInterface && t.Name.EndsWith("TypedFactory")).ToList();

            // The typed factory facility is added only when it is absent, so repeated calls do not
            // add it twice.
            if (Container.Kernel.GetFacilities().Where(f => f is Castle.Facilities.TypedFactory.TypedFactoryFacility).Count() == 0)
                Container.AddFacility<Castle.Facilities.TypedFactory.TypedFactoryFacility>();

            // Each interface whose name ends in TypedFactory gets a Windsor-generated
            // implementation with singleton lifestyle.
            foreach (var factory in Factories)
                Container.Register(Castle.MicroKernel.Registration.Component.For(factory).AsFactory().LifestyleSingleton());

            return Factories;
        }


        public void ResolveLateDependencies()
        {
            // Every available implementation of INeedsLateDependencyResolving is resolved and
            // handed this wrapper, so it can pull further dependencies from the container.
            var ks = ResolveAllImplementationsOf<INeedsLateDependencyResolving>();
            foreach (var v in ks)
                v.ResolveLateDependencies(this);
        }

        public void ResolveLateDependenciesForObject(object obj)
        {
            INeedsLateDependencyResolving v = obj as INeedsLateDependencyResolving;
            // Objects that do not implement the interface are ignored.
            if (v != null)
                v.ResolveLateDependencies(this);
        }
    }
}
