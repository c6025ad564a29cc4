/*
 * Exercises the SDK's authentication client against the server the shared fixture starts. The
 * tests cover password sign-in, refusal of a wrong password, refreshing from the persisted token
 * in a second client, and reading the user id from a token's payload. Every client comes from the
 * fixture, so all of them share its container, its server and the registry settings pointed at
 * that server. The persisted refresh token is one registry value for all clients, which is why the
 * tests sit in one collection.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Util;
using Xunit;

namespace ElviDex.Tests.Sdk
{
    [Collection("SdkSettings")]
    public class SignInTests
    {
        private readonly StandInFixture standIn;

        public SignInTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public async Task SignInStoresTheRefreshTokenAndLogOutClearsIt()
        {
            var auth = standIn.NewAuthenticationClient();
            var environment = standIn.Container.Resolve<IAuthenticationClientEnvironment>();
            // The monitor is registered before Authenticate so a change made during sign-in is not
            // missed; Wait returns false after 5000 ms without one, failing the test.
            using (var monitor = environment.GetRefreshTokenMonitor(auth.ClientId))
            {
                var changed = new ManualResetEventSlim();
                monitor.RegChanged += (s, e) => changed.Set();
                await auth.Authenticate(StandInFixture.User, StandInFixture.Password);
                Assert.True(changed.Wait(5000));
            }
            Assert.True(auth.IsAuthenticated);
            Assert.Equal(standIn.Server.SignIn.UserId, auth.GetUserId());
            // The persisted token sits under the empty subkey with the RefreshToken key, the same
            // key the fixture records and restores.
            Assert.Equal(auth.LatestSuccessResponse.RefreshToken, standIn.Settings.GetSdkRegistryKeyValueAsString("", "RefreshToken"));

            auth.Deauthenticate();
            Assert.False(auth.IsAuthenticated);
            Assert.False(auth.HasRefreshToken);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndNothingIsStored()
        {
            var auth = standIn.NewAuthenticationClient();
            // The wrong password must surface as AuthenticationInvalidCredentialsError carrying
            // the server's OAuth error code invalid_grant.
            var error = await Assert.ThrowsAsync<AuthenticationInvalidCredentialsError>(() => auth.Authenticate(StandInFixture.User, "guess"));
            Assert.Equal("invalid_grant", error.ErrorResponse.Error);
            Assert.False(auth.IsAuthenticated);
            Assert.False(auth.HasPersistedRefreshToken);
        }

        [Fact]
        public async Task AnotherClientRefreshesFromTheStoredTokenAndTheUsedTokenIsRefused()
        {
            var first = standIn.NewAuthenticationClient();
            await first.Authenticate(StandInFixture.User, StandInFixture.Password);
            // Kept to be replayed after the second client has refreshed and rotated the stored
            // token.
            var used = first.LatestSuccessResponse.RefreshToken;

            // a client started later has nothing in memory: it refreshes with the stored token
            var second = standIn.NewAuthenticationClient();
            // GetAccessToken on a client with nothing in memory forces a refresh, so the access
            // token differs from first's and the new refresh token replaces the stored one.
            var accessToken = await second.GetAccessToken();
            Assert.NotEqual(first.LatestSuccessResponse.AccessToken, accessToken);
            Assert.Equal(second.LatestSuccessResponse.RefreshToken, standIn.Settings.GetSdkRegistryKeyValueAsString("", "RefreshToken"));

            // Replaying first's refresh token after it was rotated is refused as expired.
            await Assert.ThrowsAsync<AuthenticationRefreshTokenExpiredError>(() => first.RefreshToken(used));
            // the refusal clears the stored token: nothing is left to refresh with, and no request goes out
            await Assert.ThrowsAsync<AuthenticationRefreshTokenMissingError>(() => standIn.NewAuthenticationClient().RefreshToken());
        }

        [Fact]
        public void TokenClaimsAreReadFromBase64UrlPayloads()
        {
            // the payload's base64url form holds '_', which plain base64 does not know
            var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"sub\":\"??>???\"}")).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            Assert.Contains("_", payload);
            var auth = standIn.NewAuthenticationClient();
            Assert.Equal("??>???", auth.GetUserId("e30." + payload + ".sig"));
        }
    }
}
