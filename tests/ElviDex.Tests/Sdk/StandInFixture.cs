/*
 * Sets up, once for the SdkSettings collection, a container started with the TalvoNor
 * configuration, a StandInServer on a loopback port, and SDK registry settings pointing at that
 * server. The constructor records the three registry values before overwriting them. Dispose
 * writes each recorded value back, or clears the key where none was found, so the registry ends as
 * it began. Clients come from the container's typed factory, so every test's clients see the same
 * endpoints and the same persisted refresh token.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BackendStandIn;
using ElviDex.Common.Container;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Factory;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.Util;
using ElviDex.Tests.Container;
using Xunit;

namespace ElviDex.Tests.Sdk
{
    /// <summary>Tests that use the SDK's registry settings run one at a time.</summary>
    [CollectionDefinition("SdkSettings")]
    public class SdkSettingsCollection : ICollectionFixture<StandInFixture> { }

    /// <summary>
    /// The stand-in on a free loopback port, the container as the hosts start it, and the SDK's
    /// settings pointing at the stand-in; the settings found before are put back afterwards.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string User = "ann";
        public const string Password = "secret";
        /// <summary>
        /// saved is filled in this order, so saved[i] always belongs to Keys[i] when Dispose
        /// restores them.
        /// </summary>
        private static readonly string[] Keys = { "PlatformApiEndPoint", "AuthenticationApiEndPoint", "RefreshToken" };
        private readonly string[] saved;

        public StandInFixture()
        {
            Container = ContainerTests.Start("TalvoNor");
            Settings = Container.Resolve<ISdkEnvironment>();
            saved = Keys.Select(k => Settings.GetSdkRegistryKeyValueAsString("", k)).ToArray();
            // Binding to port 0 lets the OS pick a free port; the listener is stopped again so the
            // server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = StandInServer.Start(port, User, Password);
            Settings.SetSdkRegistryKeyValue("", "PlatformApiEndPoint", Server.BaseUrl);
            Settings.SetSdkRegistryKeyValue("", "AuthenticationApiEndPoint", Server.BaseUrl);
            // With no stored refresh token, a new client has nothing to refresh with until a test
            // signs in.
            Settings.ClearSdkRegistryKeyValue("", "RefreshToken");
        }

        public IIocContainer Container { get; }
        public ISdkEnvironment Settings { get; }
        public StandInServer Server { get; }

        public IAuthenticationClient NewAuthenticationClient()
        {
            return Container.Resolve<ITalvoNorTypedFactory>().CreateAuthenticationClient("ElviDexTests");
        }

        public IPlatformClient SignedInPlatformClient()
        {
            var auth = NewAuthenticationClient();
            // Blocks until sign-in completes, so the platform client is built from an
            // authenticated client.
            auth.Authenticate(User, Password).GetAwaiter().GetResult();
            return Container.Resolve<ITalvoNorTypedFactory>().CreatePlatformClient(auth);
        }

        public void Dispose()
        {
            Server.Dispose();
            for (int i = 0; i < Keys.Length; i++)
            {
                if (saved[i] == null)
                    Settings.ClearSdkRegistryKeyValue("", Keys[i]);
                else
                    Settings.SetSdkRegistryKeyValue("", Keys[i], saved[i]);
            }
        }
    }
}
