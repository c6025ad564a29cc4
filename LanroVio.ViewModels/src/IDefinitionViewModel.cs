#region

using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using Grasshopper.Kernel;
using ElviDex.Public.Model;
using ElviDexMVVM;
using PrivaDor.ViewModels;
using TalviRix;
using TalviRix.Models;

#endregion

namespace LanroVio.ViewModels
{
    /// <summary>
    ///     Interface for the DefinitionViewModel.
    /// </summary>
    public interface IDefinitionViewModel
    {
        /// <summary>
        ///     ViewModel for the editor dataframe.
        ///     <para>Setting this triggers INotifyPropertyChanged.PropertyChanged.</para>
        /// </summary>
        ISdDefinitionDataframeViewModel Dataframe { get; set; }

        /// <summary>
        ///     Collection of input parameters as viewmodels.
        /// </summary>
        ObservableCollection<IBaseParamViewModel> Inputs { get; set; }

        /// <summary>
        ///     Collection of output parameters as viewmodels.
        /// </summary>
        ObservableCollection<IBaseParamViewModel> Outputs { get; set; }

        /// <summary>
        ///     Command that uploads the gh definition.
        /// </summary>
        ICommand UploadCommand { get; set; }

        /// <summary>
        ///     Command that uploads the gh definition in a background thread
        ///     to avoid window freezing.
        /// </summary>
        ICommand ContinueUploadCommand { get; set; }

        /// <summary>
        ///     Command triggered when the back button is clicked.
        /// </summary>
        ICommand GoBackCommand { get; set; }

        /// <summary>
        ///     Runtime messages visible.
        /// </summary>
        bool RuntimeMessagesVisible { get; set; }

        /// <summary>
        ///     Collection of runtime messages.
        /// </summary>
        AdvancedCollection<IRuntimeMessageViewModel> RuntimeMessages { get; set; }

        /// <summary>
        ///     Check to allow or disallow reaching next screen of UI.
        /// </summary>
        bool AllowProceed { get; set; }

        /// <summary>
        ///     Indicates whether an upload is currently running.
        /// </summary>
        bool UploadRunning { get; set; }

        /// <summary>
        ///     Show upload error graphics and text on UI.
        /// </summary>
        bool UploadErrorVisible { get; set; }

        /// <summary>
        ///     Message text for when the document is being checked by the Rhino SDK.
        /// </summary>
        string ScriptCheckingNotificationMessage { get; set; }

        /// <summary>
        ///     Error count.
        /// </summary>
        int ErrorCount { get; set; }

        /// <summary>
        ///     Warning count.
        /// </summary>
        int WarningCount { get; set; }

        /// <summary>
        ///     Runtime report containing errors, warnings and remarks in one string.
        /// </summary>
        string RuntimeReportText { get; set; }

        /// <summary>
        ///     Id of the model
        /// </summary>
        Guid RuntimeGuid { get; }

        /// <summary>
        ///     Notification that shows when the document is being checked by the Rhino SDK.
        /// </summary>
        bool ScriptCheckingNotificationVisible { get; set; }

        /// <summary>
        /// A filtered or sorted view over Inputs for binding.
        /// </summary>
        CollectionView InputViewSource { get; set; }

        /// <summary>
        /// A filtered or sorted view over Outputs for binding.
        /// </summary>
        CollectionView OutputViewSource { get; set; }

        /// <summary>
        /// The result of the most recent VetDefinition check.
        /// </summary>
        ISdVettingReport VettingReport { get; set; }

        /// <summary>
        ///     Read metadata.
        /// </summary>
        void ReadMetadata();

        /// <summary>
        ///     Write metadata.
        /// </summary>
        void WriteMetadata();

        /// <summary>
        ///     Add input.
        /// </summary>
        /// <returns>True if input was added successfully.</returns>
        bool AddInput(IBaseParamViewModel param);

        /// <summary>
        ///     Add output.
        /// </summary>
        /// <returns>True if output was added successfully.</returns>
        bool AddOutput(IBaseParamViewModel param);

        /// <summary>
        ///     Remove input.
        /// </summary>
        /// <returns>True if input was removed successfully.</returns>
        bool RemoveInput(IBaseParamViewModel param);

        /// <summary>
        ///     Remove output.
        /// </summary>
        /// <returns>True if output was removed successfully.</returns>
        bool RemoveOutput(IBaseParamViewModel param);

        /// <summary>
        ///     Remove input.
        /// </summary>
        /// <returns>True if input was removed successfully.</returns>
        bool RemoveInput(Guid guid);

        /// <summary>
        ///     Remove output.
        /// </summary>
        /// <returns>True if output was removed successfully.</returns>
        bool RemoveOutput(Guid guid);

        /// <summary>
        /// Returns whether the group was added.
        /// </summary>
        bool AddInputGroup(SdIoGroupInfo group);

        bool AddOutputGroup(SdIoGroupInfo group);

        /// <summary>
        /// Removes a group by id and returns whether it was removed.
        /// </summary>
        bool RemoveInputGroup(Guid guid);

        bool RemoveOutputGroup(Guid guid);

        /// <summary>
        ///     Checks whether or not to enable the Next button.
        /// </summary>
        void UpdateAllowProceed();

        /// <summary>
        ///     Gets a parameter via its guid.
        /// </summary>
        /// <param name="guid">Target parameter guid.</param>
        /// <returns>Parameter with desired guid.</returns>
        IBaseParamViewModel GetInput(Guid guid);

        /// <summary>
        ///     Gets a parameter via its guid.
        /// </summary>
        /// <param name="guid">Target parameter guid.</param>
        /// <returns>Parameter with desired guid.</returns>
        IBaseParamViewModel GetOutput(Guid guid);

        /// <summary>
        ///     Copies the model id to clipboard
        /// </summary>
        void CopyPlatformBackendModelId();

        /// <summary>
        ///     Copies the model id to clipboard
        /// </summary>
        void CopyModelBackendModelId();

        /// <summary>
        ///     Checks the definition for known issues.
        /// </summary>
        /// <returns>Vetting report describing the issues found.</returns>
        ISdVettingReport VetDefinition(GH_Document doc);

        /// <summary>
        ///     Removes all input parameter guis from the document and re adds them
        ///     all in sequential order.
        /// </summary>
        void RedrawInputs();

        /// <summary>
        ///     Removes all output parameter guis from the document and re adds them
        ///     all in sequential order.
        /// </summary>
        void RedrawOutputs();

        /// <summary>
        /// Fills the view model from a document payload.
        /// </summary>
        void LoadDocumentPayload(IDocumentPayload payload);

        /// <summary>
        ///     Upload the sd document to web to create/update the model.
        /// </summary>
        void Upload();

        /// <summary>
        ///     Continue the upload after the ui had time to update
        /// </summary>
        void ContinueUpload();

        /// <summary>
        ///     Go back to the last step of the editor.
        /// </summary>
        void GoBack();

        /// <summary>
        ///     Logic to execute when the error counter ui element is clicked.
        /// </summary>
        void ErrorCounterClicked();

        /// <summary>
        ///     Shows the script checking notification.
        /// </summary>
        void ShowScriptCheckingNotification();

        /// <summary>
        ///     Hides the script checking notification.
        /// </summary>
        void HideScriptCheckingNotification();

        /// <summary>
        /// Shows the upload error graphics and text on the UI.
        /// </summary>
        void ShowUploadErrorMessage();

        /// <summary>
        /// Hides the upload error graphics and text again.
        /// </summary>
        void HideUploadErrorMessage();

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
        #endregion
    }
}
