/*
 * Declares, for each platform resource, one enum of the fields a get may embed and one for a
 * query. These serve as the TGetEmbeddable and TQueryEmbeddable arguments of the resource API
 * interfaces. Only the model, organization and user enums have members; the rest are empty. In
 * each of those three pairs, the Get and Query enums list the same members in the same order.
 */
namespace ElviDex.SDK.PlatformBackend.DTO
{
    // The fields a request may ask the server to embed in its reply. Members carry no
    // [EnumMember]: GET sends the lowercased names, a query the lowercased member values, and
    // both must agree.

    public enum ApiClientGetEmbeddableFields { }
    /// <summary>
    /// An empty enum still meets the struct, IConvertible constraint of the actions, so an API can
    /// take a params array of it, but there is no field to put in that array.
    /// </summary>
    public enum ApiClientQueryEmbeddableFields { }
    public enum ApiTokenGetEmbeddableFields { }
    public enum ApiTokenQueryEmbeddableFields { }
    public enum BackendSystemGetEmbeddableFields { }
    public enum BackendSystemQueryEmbeddableFields { }
    public enum DocumentGetEmbeddableFields { }
    public enum DocumentQueryEmbeddableFields { }
    public enum DomainGetEmbeddableFields { }
    public enum DomainQueryEmbeddableFields { }
    public enum ImageGetEmbeddableFields { }
    public enum ImageQueryEmbeddableFields { }
    /// <summary>
    /// No [EnumMember] is present, so the member name is the only source of the field string. An
    /// underscore stays when the name is lowercased, so Backend_System is sent as backend_system.
    /// </summary>
    public enum ModelGetEmbeddableFields { User, Tags, Backend_System, Bookmark, Ticket, Backend_Properties, Backend_Ticket, Author_Ticket, Accessdomains }
    /// <summary>
    /// Declaring the members in the same order gives them the same numbers as in
    /// ModelGetEmbeddableFields, from User as 0 through Accessdomains as 8.
    /// </summary>
    public enum ModelQueryEmbeddableFields { User, Tags, Backend_System, Bookmark, Ticket, Backend_Properties, Backend_Ticket, Author_Ticket, Accessdomains }
    public enum ModelSharingGetEmbeddableFields { }
    public enum ModelSharingQueryEmbeddableFields { }
    public enum ModelTransferGetEmbeddableFields { }
    public enum ModelTransferQueryEmbeddableFields { }
    public enum NotificationGetEmbeddableFields { }
    public enum NotificationQueryEmbeddableFields { }
    public enum OpenIdProviderGetEmbeddableFields { }
    public enum OpenIdProviderQueryEmbeddableFields { }
    /// <summary>
    /// Accessdomains is spelled the same as in the model enums, so both send the same lowercased
    /// field name.
    /// </summary>
    public enum OrganizationGetEmbeddableFields { Accessdomains, Members }
    public enum OrganizationQueryEmbeddableFields { Accessdomains, Members }
    public enum OrganizationAnalyticsGetEmbeddableFields { }
    public enum OrganizationAnalyticsQueryEmbeddableFields { }
    public enum PolicyGetEmbeddableFields { }
    public enum PolicyQueryEmbeddableFields { }
    public enum SavedStateGetEmbeddableFields { }
    public enum SavedStateQueryEmbeddableFields { }
    public enum SavedStateSharingGetEmbeddableFields { }
    public enum SavedStateSharingQueryEmbeddableFields { }
    public enum TagGetEmbeddableFields { }
    public enum TagQueryEmbeddableFields { }
    public enum TokenGetEmbeddableFields { }
    public enum TokenQueryEmbeddableFields { }
    /// <summary>
    /// Global_Accessdomains and Used_Credits keep their underscores in the sent name, just as
    /// Backend_System does.
    /// </summary>
    public enum UserGetEmbeddableFields { Backend_System, Global_Accessdomains, Used_Credits, Organization }
    public enum UserQueryEmbeddableFields { Backend_System, Global_Accessdomains, Used_Credits, Organization }
    public enum UserAnalyticsGetEmbeddableFields { }
    public enum UserAnalyticsQueryEmbeddableFields { }
    /// <summary>
    /// Bookmark and notification summary each have one enum rather than a Get/Query pair.
    /// NotificationsSummaryEmbeddableFields is the params type of INotificationApi.Summary.
    /// </summary>
    public enum BookmarkEmbeddableFields { }
    public enum NotificationsSummaryEmbeddableFields { }
}
