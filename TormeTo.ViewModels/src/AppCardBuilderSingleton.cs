/*
 * Builds pages of app card view models from platform model queries. Each public Load method first
 * gets the current user id. It then builds a filter list for its tab and passes it to LoadApps.
 * LoadApps adds the title search and not-deleted filters, asks the model API for up to ten models
 * from lastOffset, newest first, and turns each model into a card through ToSdAppCardViewModel.
 * The caller passes the returned NextOffset back as lastOffset to get the next page.
 */
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using System;

namespace TormeTo.ViewModels
{
    public class AppCardBuilderSingleton :
        IAppCardBuilder
    {
        /// <summary>
        /// Creates each card view model in ToSdAppCardViewModel.
        /// </summary>
        private IViewModelTypedFactory _vmFactory;
        private IFilterTypedFactory _filterFactory;


        public AppCardBuilderSingleton
            (IViewModelTypedFactory vmFactory,
            IFilterTypedFactory filterFactory)
        {
            _vmFactory = vmFactory;
            _filterFactory = filterFactory;
        }

        public async Task<ILoadAppsOutput> LoadAuthoredApps
            (IPlatformClient platformClient,
            string lastOffset,
            IDeleteConfirmationDialogViewModel deleteConfirmationDialog,
            string search = null)
        {
            // If the client is not authenticated, the token is refreshed first, so the id is read
            // from a current access token.
            var userId = await GetUserId(platformClient);

            // The nested builders combine UserId equal to the current user with Status among
            // ACTIVE, INACTIVE and REVOKED. The author therefore sees their own models in any of
            // these three states, not only active ones.
            var query = new List<IFilterQueryCollection<ModelQuery>>
                {
                    QueryBuilder.InArray(
                        QueryBuilder.Property<ModelQuery, ModelStatusEnum>(
                            QueryBuilder.And<ModelQuery>(
                                QueryBuilder.EqualTo(
                                    QueryBuilder.Property<ModelQuery, string>(
                                        ModelQuery.Start,
                                        m => m.UserId),
                                    userId
                                )
                            ),
                            x => x.Status),
                        new List<ModelStatusEnum>()
                        {
                            ModelStatusEnum.ACTIVE,
                            ModelStatusEnum.INACTIVE,
                            ModelStatusEnum.REVOKED,
                        }
                    ),
                };

            // LoadApps appends to the list it receives, so each Load method builds a fresh list on
            // every call.
            return await LoadApps(platformClient, query, lastOffset, deleteConfirmationDialog, search);
        }

        public async Task<ILoadAppsOutput> LoadBookmarkedApps
            (IPlatformClient platformClient,
            string lastOffset,
            IDeleteConfirmationDialogViewModel deleteConfirmationDialog,
            string search = null)
        {
            var userId = await GetUserId(platformClient);

            // This filter has two separate entries, Bookmarked equal to true and Status equal to
            // ACTIVE. Unlike the authored tab, it has no user id entry.
            var query = new List<IFilterQueryCollection<ModelQuery>>
                {
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, bool>(
                            ModelQuery.Start,
                            m => m.Bookmarked
                        ), true
                    ),
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, ModelStatusEnum>(
                            ModelQuery.Start,
                            x => x.Status),
                        ModelStatusEnum.ACTIVE
                    )
                };

            return await LoadApps(platformClient, query, lastOffset, deleteConfirmationDialog, search);
        }

        public async Task<ILoadAppsOutput> LoadSharedApps
            (IPlatformClient platformClient,
            string lastOffset,
            IDeleteConfirmationDialogViewModel deleteConfirmationDialog,
            string search = null)
        {
            var userId = await GetUserId(platformClient);

            // Models shared with the user that are ACTIVE.
            var query = new List<IFilterQueryCollection<ModelQuery>>
                {
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, VisibilityFilterEnum>(
                            ModelQuery.Start,
                            m => m.Visibility
                        ), VisibilityFilterEnum.Shared
                    ),
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, ModelStatusEnum>(
                            ModelQuery.Start,
                            x => x.Status),
                        ModelStatusEnum.ACTIVE
                    )
                };

            return await LoadApps(platformClient, query, lastOffset, deleteConfirmationDialog, search);
        }

        public async Task<ILoadAppsOutput> LoadTeamApps
            (IPlatformClient platformClient,
            string lastOffset,
            IDeleteConfirmationDialogViewModel deleteConfirmationDialog,
            string search = null)
        {
            var userId = await GetUserId(platformClient);

            // The team tab queries the organization visibility, restricted to ACTIVE models.
            var query = new List<IFilterQueryCollection<ModelQuery>>
                {
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, VisibilityFilterEnum>(
                            ModelQuery.Start,
                            m => m.Visibility
                        ), VisibilityFilterEnum.Organization
                    ),
                    QueryBuilder.EqualTo(
                        QueryBuilder.Property<ModelQuery, ModelStatusEnum>(
                            ModelQuery.Start,
                            x => x.Status),
                        ModelStatusEnum.ACTIVE
                    )
                };

            return await LoadApps(platformClient, query, lastOffset, deleteConfirmationDialog, search);
        }



        #region === SUBROUTINES ==================================================

        /// <summary>
        /// Retrieves the user id from the authentication client
        /// </summary>
        /// <param name="platformClient">The platform client.</param>
        /// <returns>The user id, or <c>null</c> if not found</returns>
        private async Task<string> GetUserId(IPlatformClient platformClient)
        {
            var authClient = platformClient.AuthenticationClient;

            if (!authClient.IsAuthenticated)
            {
                // The refresh is awaited so that LatestSuccessResponse holds a token before it is
                // read below.
                await authClient.RefreshToken();
            }

            // The id is taken from the access token of the latest successful authentication
            // response.
            return authClient.GetUserId(authClient.LatestSuccessResponse.AccessToken);
        }

        /// <summary>
        /// Helper method for querying and converting models to app cards
        /// </summary>
        /// <param name="platformClient">Platform client.</param>
        /// <param name="query">Additional queries</param>
        /// <param name="search">Text for keyword-searching for models</param>
        private async Task<ILoadAppsOutput> LoadApps
            (IPlatformClient platformClient,
            IList<IFilterQueryCollection<ModelQuery>> query,
            string lastOffset,
            IDeleteConfirmationDialogViewModel deleteConfirmationDialog,
            string search = null)
        {

            // Tags, bookmark and user are embedded so that ToSdAppCardViewModel can read
            // model.Tags, model.Bookmark.Bookmarked and model.User from each returned model.
            var embeddableFields = new List<ModelQueryEmbeddableFields>
            {
                ModelQueryEmbeddableFields.Tags,
                ModelQueryEmbeddableFields.Bookmark,
                ModelQueryEmbeddableFields.User,
            };

            // Newest first.
            var sorter = new Sorter(SorterType.Created_At, SortOrder.Desc);

            // Add search parameter, if available
            if (!String.IsNullOrEmpty(search))
            {
                // A Like filter matches the search text against model titles. A null or empty
                // search adds nothing. Because this adds to the caller's list, that list grows by
                // one entry.
                query.Add(QueryBuilder.Like(
                        QueryBuilder.Property<ModelQuery, string>(
                            ModelQuery.Start,
                            x => x.Title
                        ), search
                    )
                );
            }

            // This filter is added on every tab, so only models whose DeletedAt is null are
            // returned.
            query.Add(QueryBuilder.IsNull(QueryBuilder.Property<ModelQuery, long?>(ModelQuery.Start, x => x.DeletedAt)));

            // Page size is ten, and Limit and StrictLimit are set again on the body below.
            // lastOffset is passed straight through as the paging position.
            var q = platformClient.ModelApi.CreateQueryBody(10, true);

            q.Limit = 10;
            q.StrictLimit = true;
            q.Offset = lastOffset;
            // ToList gives the body its own copy of the filter list.
            q.Filters = query.ToList();
            q.Sorters.Add(sorter);
            q.EmbeddableFields = embeddableFields;

            var result = await platformClient.ModelApi.Query<ModelDto>(q);

            var appCards = new List<ISdAppCardViewModel>();

            // On failure no cards are built, and the offset is read from result.Data only when it
            // is present.
            if (result.Success)
            {
                var models = result.Data.Result;
                // Cards are built one at a time, and each one awaits its thumbnail download. A
                // page of ten models means up to ten downloads in sequence. A download error other
                // than Forbidden fails the whole page.
                foreach (var model in models)
                {
                    ISdAppCardViewModel appCard = await ToSdAppCardViewModel(platformClient, model, deleteConfirmationDialog);
                    appCards.Add(appCard);
                }
            }

            // NextOffset is null whenever result.Data is null.
            return new LoadAppsOutput()
            {
                Apps = appCards,
                NextOffset = result.Data?.Pagination.NextOffset,
            };
        }

        /// <summary>
        /// Builds one card from a model: thumbnail image, tag names, lowercase status string and
        /// bookmark flag. These go to the view model factory together with the client and the
        /// delete dialog.
        /// </summary>
        public async Task<ISdAppCardViewModel> ToSdAppCardViewModel(IPlatformClient platformClient, ModelDto model, IDeleteConfirmationDialogViewModel deleteConfirmationDialog)
        {
            Bitmap icon = null;

            try
            {
                icon = await platformClient.DownloadImage(model.ThumbnailUrl);
            }
            catch (WebException ex)
            {
                // A 403 from the thumbnail URL is swallowed, which leaves icon null so the default
                // icon is used below. Any other WebException is rethrown, and other exception
                // types propagate unchanged.
                if ((ex.Response as HttpWebResponse)?.StatusCode != HttpStatusCode.Forbidden)
                    throw ex;
            }


            // When Tags is null the result is an empty list, so the card always receives a
            // non-null tag list.
            var tags = model.Tags?.Select(t => t.Name).ToList() ?? new List<string>();
            var authorId = model.User.Id;

            if (icon == null)
            {
                icon = TormeTo.ViewModels.Properties.Resources.DefaultModelIcon;
            }

            // For example, ModelStatusEnum.REVOKED becomes "revoked".
            var state = model.Status.ToString().ToLowerInvariant();

            return _vmFactory.CreateAppCardViewModel(
                model.Title,
                model.User?.Username,
                model.User?.Id,
                model.Id,
                tags,
                icon,
                state,
                model.Bookmark.Bookmarked,
                model.Slug,
                platformClient,
                deleteConfirmationDialog);
        }


        #endregion ==========================================================
    }
}
