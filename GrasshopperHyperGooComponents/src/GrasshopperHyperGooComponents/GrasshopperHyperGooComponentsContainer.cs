/*
 * Provides static, lazily built access to an IIocContainer backed by Castle Windsor, and to four
 * services resolved from it. The first read of Container creates the Windsor container, installs
 * the wiring assembly and wraps it. It then installs the named assemblies and this one, and
 * finally registers typed factories and late dependencies. Each service property resolves its
 * interface on first use and caches the result in a private static property.
 */
using System.Reflection;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Common;
using ElviDex.Public.Rhino.Misc;

namespace GrasshopperHyperGooComponents
{
  internal static class GrasshopperHyperGooComponentsContainer
  {
    static IIocContainer Container_;
    public static IIocContainer Container
    {
      get
      {
        if (Container_ == null)
        {
          var windsorContainer = new WindsorContainer();
          // IIocContainer is resolved from what this installer registers, so it must run before
          // Resolve.
          windsorContainer.Install(FromAssembly.Named("SdContainerCastleWindsor"));

          Container_ = windsorContainer.Resolve<IIocContainer>();
          // Gives the raw Windsor container to the wrapper, which performs the installs below.
          Container_.SetContainer(windsorContainer);

          // Install installers
          Container_.InstallFromAssembly("SdCommonInterfaces");
          Container_.InstallFromAssembly("SdCommonLib");
          Container_.InstallFromAssembly("SdPublicInterfaces");
          Container_.InstallFromAssembly("SdPublicLib");
          Container_.InstallFromAssembly("SdTfInterfaces");
          Container_.InstallFromAssembly("SdTfLib");
          Container_.InstallFromAssembly("SdGhPublicInterfaces");
          Container_.InstallFromAssembly("SdGhPublicLib");
          Container_.InstallFromAssembly("TalviRix");

          // Install Dlls from GH folder
          Container_.InstallFromAssembly("GrasshopperHyperGoo");

          // Install our own Assembly
          Container_.InstallFromAssembly(Assembly.GetExecutingAssembly());

          // Runs only after every assembly above is installed, so registrations from all of them
          // are in place.
          Container_.RegisterTypedFactories();

          Container_.ResolveLateDependencies();
        }
        return Container_;
      }
    }

    private static IHyperGooUtils HyperGooUtils_ { get; set; }
    public static IHyperGooUtils HyperGooUtils
    {
      get
      {
        if(HyperGooUtils_ == null)
        {
          // Resolved once, then the cached instance is returned on every later call.
          HyperGooUtils_ = Container.Resolve<IHyperGooUtils>();
        }
        return HyperGooUtils_;
      }
    }

    private static IReservedAttributeKeys ReservedAttributeKeys_ { get; set; }
    /// <summary>
    /// Supplies the Transform key under which AttachTransformationAttributeComponent stores its
    /// transform list.
    /// </summary>
    public static IReservedAttributeKeys ReservedAttributeKeys
    {
      get
      {
        if (ReservedAttributeKeys_ == null)
        {
          ReservedAttributeKeys_ = Container.Resolve<IReservedAttributeKeys>();
        }
        return ReservedAttributeKeys_;
      }
    }

    private static ISdCommonComponentsFactory SdCommonComponentsFactory_ { get; set; }
    /// <summary>
    /// Creates the attribute objects used by the key-value and transformation components.
    /// </summary>
    public static ISdCommonComponentsFactory SdCommonComponentsFactory
    {
      get
      {
        if (SdCommonComponentsFactory_ == null)
        {
          SdCommonComponentsFactory_ = Container.Resolve<ISdCommonComponentsFactory>();
        }
        return SdCommonComponentsFactory_;
      }
    }

    private static IRhTransformUtilities RhTransformUtilities_ { get; set; }
    /// <summary>
    /// Supplies the comparer that removes duplicate transforms before they are attached.
    /// </summary>
    public static IRhTransformUtilities RhTransformUtilities
    {
      get
      {
        if (RhTransformUtilities_ == null)
        {
          RhTransformUtilities_ = Container.Resolve<IRhTransformUtilities>();
        }
        return RhTransformUtilities_;
      }
    }
  }
}
