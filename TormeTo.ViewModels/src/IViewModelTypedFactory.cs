/*
 * Declares a factory for the main view models: the apps page, app cards, delete dialogs, the
 * dashboard page and pipeline picker items. Each method takes what the built object needs, such as
 * a platform client, an IoC container, or a geometry backend context and client, along with
 * display data.
 */
using ElviDex.Common.Container;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using PrivaDor.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TormeTo.ViewModels
{
  public interface IViewModelTypedFactory
  {
    ISdAppsPageViewModel CreateAppsPageViewModel(
      IIocContainer container,
      IAuthenticationClient authenticationClient,
      IPlatformClient platformClient);

    /// <summary>
    /// Tags arrive here as a List and status as a string, while the card interface exposes tags as
    /// a HashSet and status as an SdModelStatus.
    /// </summary>
    ISdAppCardViewModel CreateAppCardViewModel(
      string name,
      string authorName,
      string authorId,
      string appId,
      List<string> tags,
      Bitmap image,
      string status,
      bool bookmarked,
      string slug,
      IPlatformClient platformClient,
      IDeleteConfirmationDialogViewModel deleteConfirmationDialog);

    IDeleteConfirmationDialogViewModel CreateDeleteConfirmationDialogViewModel();

    ISdDashboardPageViewModel CreateDashboardPageViewModel(
      string name,
      string author,
      Bitmap image,
      string modelId,
      string authorId,
      string slug,
      bool isBookmarked,
      IEnumerable<IBaseParamViewModel> inputs,
      IEnumerable<IBaseParamViewModel> outputs,
      HashSet<string> tags,
      IIocContainer container,
      IGeometryBackendContext sessionContext,
      IGeometryBackendClient geometryBackendClient,
      IPlatformClient platformClient);

    IPlatformPipelineItemControlViewModel CreatePlatformPipelineItemControlViewModel(Type type, IPlatformPipelinePickerViewModel parent);
  }
}
