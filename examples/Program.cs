using System;
using System.Linq;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ElviDex.Common.Container;

namespace ElviDex.Examples
{
    /// <summary>Runs the example named by the first argument; the rest of the arguments go to it.</summary>
    static class Program
    {
        static int Main(string[] args)
        {
            var rest = args.Skip(1).ToArray();
            switch (args.Length > 0 ? args[0] : "")
            {
                case "sdtf": return SdtfExample.Run(rest);
                case "export": return ExportExample.Run(rest);
                case "gltf": return GltfExample.Run(rest);
                case "sdk": return SdkExample.Run(rest);
                case "geometry": return GeometryExample.Run(rest);
                case "stargate": return StargateExample.Run(rest);
                case "components": return ComponentsExample.Run(rest);
                case "rhino": return RhinoExample.Run(rest);
                default:
                    Console.WriteLine("usage: ElviDex.Examples.exe <example> [arguments]");
                    return 1;
            }
        }

        /// <summary>
        /// The container as the hosts start it (SdRhinoClient, GrasshopperHyperGooComponents): the installer by assembly name, then the
        /// named assemblies, the typed factories and the late dependencies.
        /// </summary>
        internal static IIocContainer StartContainer(params string[] assemblyNames)
        {
            var windsor = new WindsorContainer();
            windsor.Install(FromAssembly.Named("SdContainerCastleWindsor"));
            var container = windsor.Resolve<IIocContainer>();
            container.SetContainer(windsor);
            foreach (var name in assemblyNames)
                container.InstallFromAssembly(name);
            container.RegisterTypedFactories();
            container.ResolveLateDependencies();
            return container;
        }
    }
}
