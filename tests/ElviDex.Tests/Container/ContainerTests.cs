/*
 * Builds the application's Castle Windsor container in the order the hosts start it, then checks
 * what the conventions register. Start installs the container assembly and lets Windsor resolve
 * the IIocContainer. It hands that container the Windsor instance, installs each named assembly
 * and then this test assembly, registers typed factories and finally runs late dependency
 * resolving. The gadget types give the conventions a transient, a typed factory and a
 * late-resolving singleton to find in this assembly.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using Xunit;

namespace ElviDex.Tests.Container
{
    public interface IGadget { string Name { get; } }
    public class Gadget : IGadget
    {
        /// <summary>
        /// The parameterless constructor gives the name "default"; a resolve that passes a "name"
        /// argument reaches the other constructor instead.
        /// </summary>
        public Gadget() : this("default") { }
        public Gadget(string name) { Name = name; }
        public string Name { get; }
    }
    /// <summary>
    /// Has no implementation here; the factories registered by RegisterTypedFactories supply one,
    /// and Create's "name" parameter is matched by name to Gadget's constructor, so
    /// Create("wrench") gives Name "wrench".
    /// </summary>
    public interface IGadgetTypedFactory { IGadget Create(string name); }

    public interface ILateGadgetHolder { IIocContainer Resolved { get; } }
    /// <summary>
    /// Stores whatever container ResolveLateDependencies hands it; the tests expect that to be the
    /// very IIocContainer that Start returns.
    /// </summary>
    public class LateGadgetHolderSingleton : ILateGadgetHolder, INeedsLateDependencyResolving
    {
        public IIocContainer Resolved { get; private set; }
        public void ResolveLateDependencies(IIocContainer container) { Resolved = container; }
    }

    public class ContainerTests
    {
        /// <summary>The start sequence the hosts run (SdRhinoClient's SdForRhinoIocContainer, the components container).</summary>
        internal static IIocContainer Start(params string[] assemblyNames)
        {
            var windsor = new WindsorContainer();
            windsor.Install(FromAssembly.Named("SdContainerCastleWindsor"));
            var container = windsor.Resolve<IIocContainer>();
            // The wrapper gets the Windsor instance it was resolved from before any of the
            // installs below run through it.
            container.SetContainer(windsor);
            foreach (var name in assemblyNames)
                container.InstallFromAssembly(name);
            // This assembly goes in last, after the named ones, so the gadget types defined above
            // are registered too.
            container.InstallFromAssembly(typeof(ContainerTests).Assembly);
            container.RegisterTypedFactories();
            // Runs after every install and the typed factories, so each late-resolving component
            // registered by then receives the finished container.
            container.ResolveLateDependencies();
            return container;
        }

        [Fact]
        public void ConventionRegistersSingletonsAndTransients()
        {
            var container = Start("SdCommonLib", "NoSuchAssemblyAnywhere");
            Assert.Same(container, container.Resolve<IIocContainer>());
            // Two resolves giving the same instance shows the keys are registered as a singleton;
            // the check at 55 shows gadgets are transient.
            Assert.Same(container.Resolve<IReservedAttributeKeys>(), container.Resolve<IReservedAttributeKeys>());
            Assert.Equal("material", container.Resolve<IReservedAttributeKeys>().Material);
            var factory = container.Resolve<ISdCommonComponentsFactory>();
            Assert.IsType<SdCommonComponentsFactory>(factory);
            Assert.NotSame(container.Resolve<IGadget>(), container.Resolve<IGadget>());
            // the name that cannot be loaded is skipped; the later installs still happen
            Assert.Contains(typeof(SdCommonComponentsFactory), container.AvailableTypes);
        }

        [Fact]
        public void TypedFactoryPassesArgumentsByName()
        {
            var container = Start();
            var gadget = container.Resolve<IGadgetTypedFactory>().Create("wrench");
            Assert.Equal("wrench", gadget.Name);
            Assert.Equal("bolt", container.Resolve<IGadget>(new { name = "bolt" }).Name);
        }

        [Fact]
        public void LateDependenciesReceiveTheContainer()
        {
            var container = Start();
            Assert.Same(container, container.Resolve<ILateGadgetHolder>().Resolved);
            // Exactly one holder comes back, so the holder is registered once even though it is
            // found by convention.
            using (var disposer = container.ResolveAllDisposable<ILateGadgetHolder>())
                Assert.Single(disposer.Components);
        }
    }
}
