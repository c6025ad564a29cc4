/*
 * Builds the program's dependency-injection container on the first read of Container and returns
 * that same instance on every later read. A Castle Windsor container is filled from one named
 * installer assembly. The IIocContainer wrapper it resolves is then given the Windsor container. A
 * fixed list of assemblies is installed, followed by this assembly, then typed factory
 * registration and late dependency resolution. Install is only another route to the same lazy
 * getter.
 */
using Castle.Windsor;
using ElviDex.Common.Container;

namespace DalraDor
{
	internal static class SdForRhinoIocContainer
  {
		/// <summary>
		/// Null until the first Container read and set from then on, so the setup block runs once.
		/// </summary>
		private static IIocContainer Container_ = null;
		public static IIocContainer Install()
		{
			return Container;
		}
		public static IIocContainer Container
		{
			get
			{
				if (Container_ == null)
				{
					WindsorContainer windsorContainter = new WindsorContainer();

					// The IIocContainer implementation comes from this installer, so it must be
					// installed before the Resolve call below.
					Castle.MicroKernel.Registration.IWindsorInstaller windsorInstaller = Castle.Windsor.Installer.FromAssembly.Named("SdContainerCastleWindsor");
					windsorContainter.Install(windsorInstaller);

					Container_ = windsorContainter.Resolve<IIocContainer>();
					// Hands the wrapper the underlying Windsor container, which every
					// InstallFromAssembly call below relies on.
					Container_.SetContainer(windsorContainter);
          
          Container_.InstallFromAssembly("SdCommonInterfaces");
          
          Container_.InstallFromAssembly("SdCommonLib");
          
          Container_.InstallFromAssembly("SdOsInterfaces");
          
          Container_.InstallFromAssembly("SdOsLib");

          Container_.InstallFromAssembly("SdPublicInterfaces");
          
          Container_.InstallFromAssembly("SdPublicLib");
          
          Container_.InstallFromAssembly("SdTfInterfaces");

          Container_.InstallFromAssembly("SdTfLib");

					Container_.InstallFromAssembly("SdRhCommon3dmLib");

					Container_.InstallFromAssembly("SdRhTfInterfaces");

					Container_.InstallFromAssembly("SdRhTfLib");

					Container_.InstallFromAssembly("SdRhCommonInterfaces");

					Container_.InstallFromAssembly("SdRhCommonLib");

					Container_.InstallFromAssembly("SdTfSdPublicInterfaces");

					Container_.InstallFromAssembly("SdTfSdPublicLib");

					Container_.InstallFromAssembly("SdGhPublicLib");

          Container_.InstallFromAssembly("TalviRix");

					Container_.InstallFromAssembly("PrivaDor.ViewModels");
					
					Container_.InstallFromAssembly("TormeTo.ViewModels");
					
					Container_.InstallFromAssembly("TormeTo.UI");

          Container_.InstallFromAssembly("TalvoNor");

					Container_.InstallFromAssembly("TalvoNor.SdTf");

          Container_.InstallFromAssembly(typeof(SdForRhinoIocContainer).Assembly);
					
					// Runs after every assembly install, including this assembly's own, so all
					// registrations are in place first.
					Container_.RegisterTypedFactories();

					Container_.ResolveLateDependencies();
				}
				return Container_;
			}
		}
	}
}
