/*
 * Windsor installer that registers this assembly's classes by the same naming convention as
 * IocContainerSingleton, then resolves IIocContainer and gives it this Windsor container.
 */
using System;
using System.Linq;
using System.Reflection;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace SdContainerCastleWindsor
{
    public class WindsorInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, Castle.MicroKernel.SubSystems.Configuration.IConfigurationStore store)
        {
            Install(container, Classes.FromThisAssembly());
            // Must follow the registration so that IIocContainer can be resolved; the wrapper then
            // delegates every call to this container.
            container.Resolve<ElviDex.Common.Container.IIocContainer>().SetContainer(container);
        }

		private static TypeFilter MatchingInterfaceTypeFilter = new TypeFilter(MatchingInterfaceFilter);
		private void Install(IWindsorContainer container, FromAssemblyDescriptor descriptor)
		{
			container.Register(
				descriptor
					.Where(type => !RegisterAsSingleton(type) && ImplementsMatchingInterface(type))
					.WithService.DefaultInterfaces()
					.Configure(c => c.LifestyleTransient()));

			// Names ending in Singleton or Factory get singleton lifestyle; all other matching
			// classes were registered as transient above.
			container.Register(
				descriptor
					.Where(type => RegisterAsSingleton(type) && ImplementsMatchingInterface(type))
					.WithService.DefaultInterfaces()
					.Configure(c => c.LifestyleSingleton()));
		}

        bool RegisterAsSingleton(Type type)
        {
            return type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory");
        }

        bool ImplementsMatchingInterface(Type type)
        {
            return type.FindInterfaces(MatchingInterfaceTypeFilter, type.Name).Length != 0;
        }

        /// <summary>
        /// For class UserRepository, IUserRepository matches because UserRepository occurs in the
        /// class name, and IDisposable does not.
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
    }
}
