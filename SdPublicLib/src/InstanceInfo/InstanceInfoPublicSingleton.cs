/*
 * Answers whether the process runs on a cloud server or in headless worker mode by asking every
 * registered provider. The providers are resolved from the IoC container in
 * ResolveLateDependencies, which must run before any of these properties is read.
 */
using ElviDex.Common.Container;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.InstanceInfo
{
    public class InstanceInfoPublicSingleton : IInstanceInfoPublic, INeedsLateDependencyResolving
    {
        #region Dependencies
        /// <summary>
        /// Null until ResolveLateDependencies runs. The as cast also leaves it null if the
        /// container's result is not this enumerable type.
        /// </summary>
        private IEnumerable<IInstanceInfoPublicProvider> InstanceInfoPublicProviders { get; set; }
        #endregion Dependencies

        #region IInstanceInfoPublic implementation
        /// <summary>
        /// True as soon as any provider reports it; false when no provider does or when the list is
        /// empty.
        /// </summary>
        public bool RunningOnElviDexCloudServer
        {
            get
            {
                foreach (var instanceInfoPublicProvider in InstanceInfoPublicProviders)
                {
                    if (instanceInfoPublicProvider.RunningOnElviDexCloudServer)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The marker-file override wins first. Otherwise any single provider can veto headless
        /// mode, and if none does, the result follows RunningOnElviDexCloudServer.
        /// </summary>
        public bool RunningInHeadlessElviDexWorkerMode
        {
            get
            {
                if (ForceHeadlessElviDexWorkerModeForLocalTesting)
                    return true;
                foreach (var instanceInfoPublicProvider in InstanceInfoPublicProviders)
                {
                    if (instanceInfoPublicProvider.DisableHeadlessElviDexWorkerMode)
                        return false;
                }
                return RunningOnElviDexCloudServer;
            }
        }

        public bool ForceHeadlessElviDexWorkerModeForLocalTesting
        {
            get
            {
                // Checks for a fixed marker file on the local disk each time the property is read,
                // so creating or deleting the file takes effect immediately.
                if (!File.Exists("c://elvidexcommands/local_worker_testing")) return false;

                return true;
            }
        }
        #endregion IInstanceInfoPublic implementation

        #region INeedsLateDependencyResolving implementation

        public void ResolveLateDependencies(IIocContainer container)
        {
            InstanceInfoPublicProviders = container.ResolveAll(typeof(IInstanceInfoPublicProvider)) as IEnumerable<IInstanceInfoPublicProvider>;
        }

        #endregion INeedsLateDependencyResolving implementation
    }
}
