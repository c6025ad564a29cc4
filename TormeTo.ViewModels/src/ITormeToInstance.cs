/*
 * Declares the application shell that pages share. It holds the current page, commands for
 * navigation and log-out, and a snackbar message queue with success, warning and error helpers in
 * plain and Async-named forms. It also carries a pipeline picker with its visibility flag,
 * navigation to the dashboard, apps, login and web app, model deletion, and interface setup from
 * an IoC container.
 */
using MaterialDesignThemes.Wpf;
using ElviDex.Common.Container;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDexMVVM;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TormeTo.ViewModels
{
  public interface ITormeToInstance
  {
    BaseViewModel CurrentPage { get; set; }

    // Commands
    ICommand GoToWebAppCommand { get; set; }
    ICommand GoToAppsPageCommand { get; set; }
    ICommand LogOutCommand { get; set; }
    ICommand ViewMyLibraryCommand { get; set; }

    // View Inquired Parameters
    SnackbarMessageQueue MessageQueue { get; set; }
    Bitmap SdIcon { get; set; }
    bool ProfileIconEnabled { get; set; }
    bool IsRefreshingApps { get; set; }
    bool ShowPlatformPipelinePicker { get; set; }
    IPlatformPipelinePickerViewModel PlatformPipelinePicker { get; set; }

    string Version { get; }

    event EventHandler ClosePressed;
    void OnClosePressed(EventArgs e);
    void ShowSuccessMessage(string msg);
    void ShowWarningMessage(string msg);
    void ShowErrorMessage(string msg);
    /// <summary>
    /// These Async-named members return void rather than Task, so callers cannot await them or
    /// observe when they finish.
    /// </summary>
    void ShowSuccessMessageAsync(string msg);
    void ShowWarningMessageAsync(string msg);
    void ShowErrorMessageAsync(string msg);

    Task GoToDashboard(
      string id,
      Bitmap icon,
      string title,
      string author,
      string authorId,
      string slug,
      bool isBookmarked);

    void GoToAppsPage();
    void GoToLoginPage();
    void GoToWebApp();

    Task<DeleteResponseDto> DeleteModel(string modelId);
    void InitializeUserInterface(IIocContainer container);
    void LogOut();
  }
}
