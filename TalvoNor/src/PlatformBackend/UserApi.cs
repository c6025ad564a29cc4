using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Users can be read, patched and queried, but the interface offers no create or delete.
    /// </summary>
    public interface IUserApi :
            IGetAction<UserMinimalDto, UserGetEmbeddableFields>,
            IPatchAction<UserMinimalDto, UserPatchDto>,
            IQueryAction<UserMinimalDto, UserQueryEmbeddableFields, UserQuery>
    { }

    /// <summary>
    /// The create type is object since user accounts are not created through this class.
    /// </summary>
    class UserApi :
            BaseResourceApi<
                UserMinimalDto,
                UserGetEmbeddableFields,
                UserQueryEmbeddableFields,
                UserQuery,
                object,
                UserPatchDto>,
            IUserApi
    {
        public UserApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix()
        {
            return "users";
        }

        #region custom
        /// <summary>
        /// Update the user account with the provided data
        /// </summary>
        /// <param name="userId">Id of the user to be updated</param>
        /// <param name="data">Data available for updating</param>
        /// <returns></returns>
        public Task<PatchResponseDto<UserDto>> Patch(string userId, UserPatchDto data)
        {
            // Typed to the full user DTO rather than the minimal one the base would return.
            return base.Patch<UserDto, UserPatchDto>(userId, data);
        }

        /// <summary>
        /// Get the user with the given id
        /// </summary>
        /// <param name="userId">Id of the user to be retrieved</param>
        /// <returns>Generic response from server</returns>
        public Task<GetResponseDto<Tresponse>> Get<Tresponse>(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields) where Tresponse : UserMinimalDto
        {
            // Null fields give a null string; an empty array gives "embed=" with nothing after it.
            var fs = Client.GetQueryStringForEmbeddableProperties(fields);
            // Only prefixes "?" when there is text, so a null string leaves the path bare.
            fs = string.IsNullOrEmpty(fs) ? "" : "?" + fs;
            // includeToken can be false to fetch a user without sending the Authorization header.
            return Client.GenericPlatformGetRequest<Tresponse>(MakeResourcePath(userId + fs), includeToken);
        }

        /// <summary>
        /// Get the user with the given id
        /// </summary>
        /// <param name="userId">Id of the user to be retrieved</param>
        /// <returns>Generic response from server</returns>
        public Task<GetResponseDto<UserMinimalDto>> Get(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields)
        {
            return Get<UserMinimalDto>(userId, includeToken, fields);
        }

        /// <summary>
        /// Retrieve a list of the user's currently existing refresh tokens
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Task<GetResponseDto<List<UserRefreshTokenDto>>> GetUserRefreshTokens(string userId)
        {
            // Refresh tokens are listed under the user's apiclients sub-route.
            return Client.GenericPlatformGetRequest<List<UserRefreshTokenDto>>(MakeResourcePath(userId + "/apiclients"));
        }

        /// <summary>
        /// Delete a specific refresh token
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="refreshTokenId"></param>
        /// <returns></returns>
        public Task<DeleteResponseDto> DeleteRefreshToken(string userId, string refreshTokenId)
        {
            // The token id is appended to the path unescaped, so it must be a plain path segment.
            return Client.GenericPlatformDeleteRequest(MakeResourcePath(userId + "/apiclients/" + refreshTokenId));
        }
        #endregion
    }
}
