/*
 * Declares the saved-state API contract as a set of generic create, get, patch, delete and query
 * actions. The contract is implemented entirely by binding BaseResourceApi to the saved-state
 * types under the "saved_states" prefix.
 */
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    public interface ISavedStateApi :
        Client.Resources.Interfaces.Generic.ICreateAction<SavedStateDto, SavedStateCreateDto>,
        Client.Resources.Interfaces.Generic.IGetAction<SavedStateDto, SavedStateGetEmbeddableFields>,
        Client.Resources.Interfaces.Generic.IPatchAction<SavedStateDto, SavedStatePatchDto>,
        Client.Resources.Interfaces.Generic.IDeleteAction,
        IQueryAction<SavedStateDto, SavedStateQueryEmbeddableFields, SavedStateQuery>
    { }

    /// <summary>
    /// With no access modifier this class is internal to its assembly, while the interface it
    /// implements is public.
    /// </summary>
    class SavedStateApi :
        BaseResourceApi<
            SavedStateDto,
            SavedStateGetEmbeddableFields,
            SavedStateQueryEmbeddableFields,
            SavedStateQuery,
            SavedStateCreateDto,
            SavedStatePatchDto>,
        ISavedStateApi
    {
        public SavedStateApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix()
        {
            return "saved_states";
        }
    }
}
