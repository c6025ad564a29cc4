#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Grasshopper.Kernel;
using MaterialDesignThemes.Wpf;
using ElviDex.Public.InstanceInfo;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using PrivaDor.ViewModels;
using TalviRix;
using TalviRix.Enums;

#endregion

namespace LanroVio.ViewModels
{
    /// <summary>
    ///     Interface for the Main window's DataContext.
    /// </summary>
    public interface IEditorInstance
    {
        /// <summary>
        ///     Editor's window visibility.
        /// </summary>
        bool IsWindowVisible { get; set; }

        /// <summary>
        ///     Determines if user is logged in or not.
        /// </summary>
        bool IsLoggedIn { get; set; }

        /// <summary>
        ///     Command that will trigger the user logout action.
        /// </summary>
        ICommand LogOutCommand { get; set; }

        /// <summary>
        /// Hides the editor window.
        /// </summary>
        ICommand HideCommand { get; set; }

        /// <summary>
        /// Shows the editor window.
        /// </summary>
        ICommand ShowCommand { get; set; }

        /// <summary>
        ///     Determines if any grasshopper document is opened or not.
        /// </summary>
        bool HasOpenDocuments { get; set; }
        
        /// <summary>
        ///     Collection of Grasshopper document viewmodels.
        /// </summary>
        ObservableCollection<IDefinitionViewModel> SdDefinitions { get; set; }

        /// <summary>
        ///     Selected tab index.
        /// </summary>
        int ActiveTabIndex { get; set; }

        /// <summary>
        ///     Viewmodel for the login page shown whenever a user is not logged in.
        ///     <para>Setting this triggers INotifyPropertyChanged.PropertyChanged.</para>
        /// </summary>
        ILoginPageViewModel LoginPageVM { get; set; }

        /// <summary>
        ///     Message queue used by SnackBar components within the application.
        /// </summary>
        SnackbarMessageQueue MessageQueue { get; set; }

        /// <summary>
        ///     Active definition.
        /// </summary>
        IDefinitionViewModel ActiveDefinition { get; }
        
        /// <summary>
        /// Public instance information for the plug-in session.
        /// </summary>
        IInstanceInfoPublic InstanceInfoPublic { get; set; }

        /// <summary>
        /// Maps each open Grasshopper document to its definition view model; documents are used as
        /// keys by reference.
        /// </summary>
        Dictionary<GH_Document, IDefinitionViewModel> DocumentRegistry { get; set; }
        
        /// <summary>
        ///     Platform client for conneting to the ElviDex platform.
        /// </summary>
        IPlatformClient PlatformClient { get; }
        
        /// <summary>
        /// Client for the geometry backend that processes uploaded models.
        /// </summary>
        IGeometryBackendClient GeometryBackendClient { get; set; }

        /// <summary>
        ///     Shows the user the editor.
        /// </summary>
        void Show();

        /// <summary>
        ///     Hides the user the editor.
        /// </summary>
        void Hide();

        /// <summary>
        ///     Adds a Grasshopper document to the editor.
        /// </summary>
        void AddDefinition(GH_Document doc);

        /// <summary>
        ///     Removes a Grasshopper document from the editor.
        /// </summary>
        void RemoveDefinition(GH_Document doc);

        /// <summary>
        ///     Removes a Grasshopper document from the editor.
        /// </summary>
        /// <param name="def">ViewModel to remove from the editor.</param>
        void RemoveDefinition(IDefinitionViewModel def);

        /// <summary>
        ///     Fetches the IDefinitionViewModel mapped to the given doc.
        /// </summary>
        /// <param name="doc">Doc definition viewmodel is bound to.</param>
        /// <returns>DefinitionViewModel object.</returns>
        IDefinitionViewModel FetchDefinition(GH_Document doc);
        
        /// <summary>
        /// Success, warning and error messages are shown to the user through the snackbar message
        /// queue.
        /// </summary>
        void ShowSuccessMessage(string msg);        

        void ShowWarningMessage(string msg);

        void ShowErrorMessage(string msg);

        /// <summary>
        /// Starts a new model upload for the file at filepath. The flags default to granting view,
        /// owner and export.
        /// </summary>
        Task<IGeometryBackendContext> SubmitNewModelRequest(
            ModelCreateDto req, 
            string filepath, 
            bool view = true, 
            bool owner = true,
            bool export = true);

        /// <summary>
        /// Waits on an upload context returned by SubmitNewModelRequest until a backend result is
        /// available.
        /// </summary>
        Task<GeometryBackendResultDto> WatchUploadProcess(IGeometryBackendContext res);

        /// <summary>
        /// Sets the final status of the model with the given id once processing is done.
        /// </summary>
        Task<PatchResponseDto<ModelDto>> FinalizeModelUpload(
            string id,
            SdModelStatus modelStatus
        );

        /// <summary>
        ///     Logs user out by using the User Info authentication service.
        /// </summary>
        void LogOut();
        
        /// <summary>
        ///     Fetches the IDefinitionViewModel mapped to the given doc.
        /// </summary>
        /// <param name="viewModelGuid">Guid of the IDefinitionViewModel object.</param>
        /// <returns>DefinitionViewModel object.</returns>
        IDefinitionViewModel FetchDefinition(Guid viewModelGuid);

        /// <summary>
        ///     Fetches the IDefinitionViewModel mapped to the given doc.
        /// </summary>
        /// <param name="doc">Doc definition viewmodel is bound to.</param>
        /// <returns>DefinitionViewModel object.</returns>
        IDefinitionViewModel GetDefinitionViewModel(GH_Document doc);

        /// <summary>
        ///     Fetches the GH_Document mapped to the given IDefinitionViewModel guid.
        /// </summary>
        /// <param name="viewModelGuid">Guid of the IDefinitionViewModel object.</param>
        /// <returns>GH_Document object.</returns>
        GH_Document FetchGrasshopperDocument(Guid viewModelGuid);

        /// <summary>
        ///     Determines if a grasshopper document is already added to the UI.
        /// </summary>
        /// <param name="doc">Grasshopper document to evaluate.</param>
        /// <returns>True if doc was already added.</returns>
        bool AlreadyAdded(GH_Document doc);
        
        /// <summary>
        ///     Determines if any ElviDex components are present inside the 
        ///     given Grashopper Document.
        /// </summary>
        /// <param name="doc">Grasshopper document to evaluate.</param>
        /// <returns>True if document has any ElviDex components.</returns>
        bool HasElviDexComponents(GH_Document doc);

        /// <summary>
        ///     Updates the selected document tab.
        /// </summary>
        /// <param name="index">Tab index to select.</param>
        void SetTabIndex(int index);

        /// <summary>
        ///     Fetches the selected document tab to the defined GH_Document.
        /// </summary>
        /// <param name="doc">Grasshopper document to use.</param>
        /// <returns>Selected tab index.</returns>
        int GetTabIndex(GH_Document doc);

        #region Events

        /// <summary>
        ///     Event invoked after executing the WriteToDocumentInvoked() method.
        /// </summary>
        event EventHandler WriteToDocumentInvoked;

        /// <summary>
        ///     Triggers the WriteToDocumentInvoked event.
        /// </summary>
        void OnWriteToDocumentInvoked(ReadWriteEventArgs e);
        
        /// <summary>
        ///     Event invoked after executing the ReadFromDocumentInvoked() method.
        /// </summary>
        event EventHandler ReadFromDocumentInvoked;

        /// <summary>
        ///     Triggers the ReadFromDocumentInvoked event.
        /// </summary>
        void OnReadFromDocumentInvoked(ReadWriteEventArgs e);

        /// <summary>
        ///     Event invoked after executing the TabSelected() method.
        /// </summary>
        event EventHandler TabSelected;

        /// <summary>
        ///     Triggers the TabSelected event.
        /// </summary>
        void OnTabSelected(TabSelectedEventArgs e);
        
        #endregion
    }
}
