/*
 * Gives query-only access to per-timestamp user model session analytics. The interface inherits
 * only the query action, and the class passes object for the create and patch payload types and
 * names the route prefix.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IUserAnalyticsApi :
        IQueryAction<UserModelSessionAnalyticsPerTimestampDto, UserAnalyticsQueryEmbeddableFields, UserAnalyticsQuery>
    { }

    class UserAnalyticsApi :
        BaseResourceApi<
            UserModelSessionAnalyticsPerTimestampDto,
            UserAnalyticsGetEmbeddableFields,
            UserAnalyticsQueryEmbeddableFields,
            UserAnalyticsQuery,
            object,
            object>,
        IUserAnalyticsApi
    {
        public UserAnalyticsApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix()
        {
            return "user_model_sessions";
        }
    }
}
