using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Grasshopper.Kernel;
using ElviDex.Common.Container;
using ElviDex.Public.InstanceInfo;
using ElviDex.SDK.GeometryBackend;
using ElviDexMVVM;
using TalviRix;
using PrivaDor.ViewModels;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using TalviRix.Models;
using System.Windows;

using Document = Grasshopper.Kernel.GH_Document;
using System.ComponentModel;
using System.Windows.Data;
using TalviRix.Enums;

namespace LanroVio.ViewModels
{
  public class DefinitionViewModel : BaseViewModel, IDefinitionViewModel
  {
    private const string NO_MESSAGES = "Everything looks good so far";
    private const string HAS_ERRORS_OR_WARNINGS = "Looks like your definition produced the following runtime message(s)";
    private const string APP_HAS_SCRIPTS = "Your app contains scripts which need to be checked, you will be notified once checking has been completed.";

    private ISdDefinitionDataframeViewModel _dataframe;
    private ObservableCollection<IBaseParamViewModel> _inputs;
    private ObservableCollection<IBaseParamViewModel> _outputs;
    private ICommand _uploadCommand;
    private ICommand _continueUploadCommand;
    private ICommand _goBackCommand;
    private AdvancedCollection<IRuntimeMessageViewModel> _runtimeMessages;
    private bool _uploadRunning;
    private bool _uploadErrorVisible;
    private int _errorCount;
    private int _warningCount;
    private string _runtimeReportText;
    private ICommand _hideUploadErrorMessageCommand;
    private ICommand _copyModelBackendModelIdCommand;
    private ICommand _copyPlatformBackendModelIdCommand;
    private ICommand _showScriptCheckingNotificationCommand;
    private ICommand _hideScriptCheckingNotificationCommand;
    private bool _scriptCheckingNotificationVisible;
    private string _geometryBackendUploadMessage;
    private CollectionView _inputViewSource;
    private CollectionView _outputViewSource;
    private Guid _runtimeGuid;
    private bool _runtimeMessagesVisible;
    private bool _allowProceed;
    private string _platformBackendModelId;
    private string _modelBackendModelId;
    private ISdVettingReportTypedFactory _vettingReportTypedFactory;
    private ISdRuntimeMessageTypedFactory _runtimeMessageProvider;
    private IGhInputParsing _ghInputParsing;
    private IGeometryBackendUtil _geometryBackendUtil;
    private ISdVettingReport _vettingReport;
    private ICommand _errorCounterClickedCommand;
    private IInstanceInfoPublic _instanceInfoPublic;
    private IAppEditorViewModelTypedFactory _appEditorViewModelFactory;
    private Document _doc;
    private IIocContainer _container;
    private IEditorInstance _editorInstance;

    #region Definition

    /// <summary>
    /// Dataframe containing all the metadata along with input and output groups
    /// </summary>
    public ISdDefinitionDataframeViewModel Dataframe
    {
      get => _dataframe;
      set
      {
        if (Equals(_dataframe, value))
          return;
        _dataframe = value;
        RaisePropertyChanged(nameof(Dataframe));
      }
    }

    /// <summary>
    /// List of input param viewmodels
    /// </summary>
    public ObservableCollection<IBaseParamViewModel> Inputs
    {
      get => _inputs;
      set
      {
        if (Equals(_inputs, value))
          return;
        _inputs = value;
        RaisePropertyChanged(nameof(Inputs));
      }
    }

    /// <summary>
    /// List of Output param viewmodels
    /// </summary>
    public ObservableCollection<IBaseParamViewModel> Outputs
    {
      get => _outputs;
      set
      {
        if (Equals(_outputs, value))
          return;
        _outputs = value;
        RaisePropertyChanged(nameof(Outputs));
      }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Command submitting the app to elvidex.com
    /// </summary>
    public ICommand UploadCommand
    {
      get => _uploadCommand;
      set
      {
        if (Equals(_uploadCommand, value))
          return;
        _uploadCommand = value;
        RaisePropertyChanged(nameof(UploadCommand));
      }
    }

    /// <summary>
    /// Command to continue uploading the model
    /// </summary>
    public ICommand ContinueUploadCommand
    {
      get => _continueUploadCommand;
      set
      {
        if (Equals(_continueUploadCommand, value))
          return;
        _continueUploadCommand = value;
        RaisePropertyChanged(nameof(ContinueUploadCommand));
      }
    }

    /// <summary>
    /// Go back to previous page
    /// </summary>
    public ICommand GoBackCommand
    {
      get => _goBackCommand;
      set
      {
        if (Equals(_goBackCommand, value))
          return;
        _goBackCommand = value;
        RaisePropertyChanged(nameof(GoBackCommand));
      }
    }

    #endregion

    #region State

    /// <summary>
    /// Holds the message which will be displayed if there is a problem with the current definition
    /// </summary>
    public AdvancedCollection<IRuntimeMessageViewModel> RuntimeMessages
    {
      get => _runtimeMessages;
      set
      {
        if (Equals(_runtimeMessages, value))
          return;
        _runtimeMessages = value;
        RaisePropertyChanged(nameof(RuntimeMessages));
      }
    }

    /// <summary>
    /// Shows that the definition is currently being uploaded
    /// </summary>
    public bool UploadRunning
    {
      get => _uploadRunning;
      set
      {
        if (_uploadRunning == value) return;
        _uploadRunning = value;
        RaisePropertyChanged(nameof(UploadRunning));
      }
    }

    /// <summary>
    /// Possible error after the definition is being uploaded
    /// </summary>
    public bool UploadErrorVisible
    {
      get => _uploadErrorVisible;
      set
      {
        if(_uploadErrorVisible == value) return;
        _uploadErrorVisible = value;
        RaisePropertyChanged(nameof(UploadErrorVisible));
      }
    }

    /// <summary>
    /// Notification that the app contains scripts which need to be checked
    /// </summary>
    public string ScriptCheckingNotificationMessage
    {
      // The getter always returns the fixed text. The setter stores nothing and only raises a
      // change notification.
      get => APP_HAS_SCRIPTS;
      set
      {
        if (string.Equals(ScriptCheckingNotificationMessage, value, StringComparison.Ordinal))
          return;
        RaisePropertyChanged(nameof(ScriptCheckingNotificationMessage));
      }
    }

    /// <summary>
    /// Amount of errors
    /// </summary>
    public int ErrorCount
    {
      get => _errorCount;
      set
      {
        if (_errorCount == value)
          return;
        _errorCount = value;
        RaisePropertyChanged(nameof(ErrorCount));
      }
    }

    /// <summary>
    /// Amount of warnings
    /// </summary>
    public int WarningCount {
      get => _warningCount;
      set
      {
        if (_warningCount == value)
          return;
        _warningCount = value;
        RaisePropertyChanged(nameof(WarningCount));
      }
    }

    /// <summary>
    /// Text displayed based on having errors or warnings. Displays different messages
    /// </summary>
    public string RuntimeReportText
    {
      get => _runtimeReportText;
      set
      {
        if (string.Equals(_runtimeReportText, value, StringComparison.Ordinal))
          return;
        _runtimeReportText = value;
        RaisePropertyChanged(nameof(RuntimeReportText));
      }
    }

    /// <summary>
    /// Hides the upload error message
    /// </summary>
    public ICommand HideUploadErrorMessageCommand
    {
      get => _hideUploadErrorMessageCommand;
      set
      {
        if (Equals(_hideUploadErrorMessageCommand, value))
          return;
        _hideUploadErrorMessageCommand = value;
        RaisePropertyChanged(nameof(HideUploadErrorMessageCommand));
      }
    }

    /// <summary>
    /// Copies the ModelBackendModelId to the clipboard
    /// </summary>
    public ICommand CopyModelBackendModelIdCommand {
      get => _copyModelBackendModelIdCommand;
      set
      {
        if (Equals(_copyModelBackendModelIdCommand, value))
          return;
        _copyModelBackendModelIdCommand = value;
        RaisePropertyChanged(nameof(CopyModelBackendModelIdCommand));
      }
    }

    /// <summary>
    /// Copies the PlatformBackendModelId to the clipboard
    /// </summary>
    public ICommand CopyPlatformBackendModelIdCommand
    {
      get => _copyPlatformBackendModelIdCommand;
      set
      {
        if (Equals(_copyPlatformBackendModelIdCommand, value))
          return;
        _copyPlatformBackendModelIdCommand = value;
        RaisePropertyChanged(nameof(CopyPlatformBackendModelIdCommand));
      }
    }

    /// <summary>
    /// Show script checking notification
    /// </summary>
    public ICommand ShowScriptCheckingNotificationCommand
    {
      get => _showScriptCheckingNotificationCommand;
      set
      {
        if (Equals(_showScriptCheckingNotificationCommand, value))
          return;
        _showScriptCheckingNotificationCommand = value;
        RaisePropertyChanged(nameof(ShowScriptCheckingNotificationCommand));
      }
    }

    /// <summary>
    /// Hide script checking notification
    /// </summary>
    public ICommand HideScriptCheckingNotificationCommand
    {
      get => _hideScriptCheckingNotificationCommand;
      set
      {
        if (Equals(_hideScriptCheckingNotificationCommand, value))
          return;
        _hideScriptCheckingNotificationCommand = value;
        RaisePropertyChanged(nameof(HideScriptCheckingNotificationCommand));
      }
    }

    /// <summary>
    /// Script checking notification visibility
    /// </summary>
    public bool ScriptCheckingNotificationVisible
    {
      get => _scriptCheckingNotificationVisible;
      set
      {
        if (_scriptCheckingNotificationVisible == value)
          return;
        _scriptCheckingNotificationVisible = value;
        RaisePropertyChanged(nameof(ScriptCheckingNotificationVisible));
      }
    }

    /// <summary>
    /// Model status notification message
    /// </summary>
    public string GeometryBackendUploadMessage
    {
      get => _geometryBackendUploadMessage;
      set
      {
        if (string.Equals(_geometryBackendUploadMessage, value, StringComparison.Ordinal))
          return;
        _geometryBackendUploadMessage = value;
        RaisePropertyChanged(nameof(GeometryBackendUploadMessage));
      }
    }

    /// <summary>
    /// CollectionView for inputs
    /// </summary>
    public CollectionView InputViewSource
    {
      get => _inputViewSource;
      set
      {
        if (Equals(_inputViewSource, value))
          return;
        _inputViewSource = value;
        RaisePropertyChanged(nameof(InputViewSource));
      }
    }

    /// <summary>
    /// CollectionView for outputs
    /// </summary>
    public CollectionView OutputViewSource
    {
      get => _outputViewSource;
      set
      {
        if (Equals(_outputViewSource, value))
          return;
        _outputViewSource = value;
        RaisePropertyChanged(nameof(OutputViewSource));
      }
    }

    /// <summary>
    /// Guid of the definition, used to identify documents being closed in a collection
    /// </summary>
    public Guid RuntimeGuid
    {
      get => _runtimeGuid;
      private set
      {
        if (_runtimeGuid == value) return;
        _runtimeGuid = value;
        RaisePropertyChanged(nameof(RuntimeGuid));
      }
    }

    /// <summary>
    /// Toggles the visibility of the runtime messages dialog, before or after publish
    /// </summary>
    public bool RuntimeMessagesVisible
    {
      get => _runtimeMessagesVisible;
      set
      {
        if (_runtimeMessagesVisible == value) return;
        _runtimeMessagesVisible = value;
        RaisePropertyChanged(nameof(RuntimeMessagesVisible));
      }
    }

    /// <summary>
    /// Proceeding is allowed, this is senseless if publish is activated since it can't be deactivated
    /// </summary>
    public bool AllowProceed
    {
      get => _allowProceed;
      set
      {
        if (_allowProceed == value) return;
        _allowProceed = value;
        RaisePropertyChanged(nameof(AllowProceed));
      }
    }

    /// <summary>
    /// The Id of the model on the platform side
    /// </summary>
    public string PlatformBackendModelId
    {
      get => _platformBackendModelId;
      set
      {
        if (string.Equals(_platformBackendModelId, value, StringComparison.Ordinal))
          return;
        _platformBackendModelId = value;
        RaisePropertyChanged(nameof(PlatformBackendModelId));
      }
    }

    /// <summary>
    /// The Id of the model on the model backend side
    /// </summary>
    public string ModelBackendModelId
    {
      get => _modelBackendModelId;
      set
      {
        if (string.Equals(_modelBackendModelId, value, StringComparison.Ordinal))
          return;
        _modelBackendModelId = value;
        RaisePropertyChanged(nameof(ModelBackendModelId));
      }
    }
    

    /// <summary>
    /// Factory, creates typed object with dynamic parameters, based on N-number
    /// </summary>
    public ISdVettingReportTypedFactory VettingReportTypedFactory
    {
      get => _vettingReportTypedFactory;
      set
      {
        if (Equals(_vettingReportTypedFactory, value))
          return;
        _vettingReportTypedFactory = value;
        RaisePropertyChanged(nameof(VettingReportTypedFactory));
      }
    }
    public ISdRuntimeMessageTypedFactory RuntimeMessageProvider
    {
      get => _runtimeMessageProvider;
      set
      {
        if (Equals(_runtimeMessageProvider, value))
          return;
        _runtimeMessageProvider = value;
        RaisePropertyChanged(nameof(RuntimeMessageProvider));
      }
    }

    public IGhInputParsing GhInputParsing
    {
      private get => _ghInputParsing;
      set
      {
        if (Equals(_ghInputParsing, value))
          return;
        _ghInputParsing = value;
        RaisePropertyChanged(nameof(GhInputParsing));
      }
    }

    private IGeometryBackendUtil GeometryBackendUtil
    {
      get => _geometryBackendUtil;
      set
      {
        if (Equals(_geometryBackendUtil, value))
          return;
        _geometryBackendUtil = value;
        RaisePropertyChanged(nameof(GeometryBackendUtil));
      }
    }

    /// <summary>
    /// A collection of errors and warnings related to the defintion
    /// </summary>
    public ISdVettingReport VettingReport
    {
      get => _vettingReport;
      set
      {
        if (Equals(_vettingReport, value))
          return;
        _vettingReport = value;
        RaisePropertyChanged(nameof(VettingReport));
      }
    }

    /// <summary>
    /// Opens the error pane
    /// </summary>
    public ICommand ErrorCounterClickedCommand
    {
      get => _errorCounterClickedCommand;
      set
      {
        if (Equals(_errorCounterClickedCommand, value))
          return;
        _errorCounterClickedCommand = value;
        RaisePropertyChanged(nameof(ErrorCounterClickedCommand));
      }
    }

    protected IInstanceInfoPublic InstanceInfoPublic
    {
      get => _instanceInfoPublic;
      set
      {
        if (Equals(_instanceInfoPublic, value))
          return;
        _instanceInfoPublic = value;
        RaisePropertyChanged(nameof(InstanceInfoPublic));
      }
    }
    #endregion

    #region Services/Dependencies
    /// <summary>
    /// Factory, creates typed object with dynamic parameters, based on N-number
    /// </summary>
    private IAppEditorViewModelTypedFactory AppEditorViewModelFactory
    {
      get => _appEditorViewModelFactory;
      set
      {
        if (Equals(_appEditorViewModelFactory, value))
          return;
        _appEditorViewModelFactory = value;
        RaisePropertyChanged(nameof(AppEditorViewModelFactory));
      }
    }

    /// <summary>
    /// Should be the canvas document
    /// </summary>
    private Document doc
    {
      get => _doc;
      set
      {
        if (Equals(_doc, value))
          return;
        _doc = value;
        RaisePropertyChanged(nameof(doc));
      }
    }

    private IIocContainer Container
    {
      get => _container;
      set
      {
        if (Equals(_container, value))
          return;
        _container = value;
        RaisePropertyChanged(nameof(Container));
      }
    }

    public IEditorInstance EditorInstance
    {
      private get => _editorInstance;
      set
      {
        if (Equals(_editorInstance, value))
          return;
        _editorInstance = value;
        RaisePropertyChanged(nameof(EditorInstance));
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Invokes a generic event to read the definition metadata from the document
    /// </summary>
    public void ReadMetadata()
    {
      // Notify the viewmodel, that it needs to read the definition metadata from the document
      OnReadFromDocumentInvoked(
        new ReadWriteEventArgs(
          Dataframe.AppName,
          Dataframe.DocumentName,
          Dataframe.AppDescription,
          Dataframe.InputGroups,
          Dataframe.OutputGroups,
          Dataframe.AbsoluteTolerance,
          Dataframe.RelativeTolerance,
          Dataframe.AngleTolerance,
          Dataframe.UnitSystem));
    }

    /// <summary>
    /// Invokes a generic event to write the definition metadata to the document
    /// </summary>
    public void WriteMetadata()
    {
      // Notify the viewmodel, that it needs to write definition title to the document
      OnWriteToDocumentInvoked(
        new ReadWriteEventArgs(
          Dataframe.AppName,
          Dataframe.DocumentName,
          Dataframe.AppDescription,
          Dataframe.InputGroups,
          Dataframe.OutputGroups,
          Dataframe.AbsoluteTolerance,
          Dataframe.RelativeTolerance,
          Dataframe.AngleTolerance,
          Dataframe.UnitSystem
          ));
    }

    /// <summary>
    /// Throws if no canvas or canvas document is active. Adding inputs and outputs is refused while
    /// a different document is shown in the canvas.
    /// </summary>
    private bool CurrentDefinitionMatchesGhDoc()
    {
      // Make sure that proper grasshopper document is active in the canvas
      return this.doc.DocumentID == Grasshopper.Instances.ActiveCanvas.Document.DocumentID;
    }

    /// <summary>
    /// Adds parameter to the list of inputs
    /// </summary>
    public bool AddInput(IBaseParamViewModel param)
    {
      if (!CurrentDefinitionMatchesGhDoc())
        return false;

      // Make sure that item is not null
      if (param == null)
        return false;

      // Make sure that item does not already exist in a collection
      if (Inputs.Where(o => o.Guid == param.Guid).Count() > 0)
        return false;

      // Add item to the collection
      Inputs.Add(param);
      return true;
    }

    /// <summary>
    /// Adds parameter to the list of outputs
    /// </summary>
    public bool AddOutput(IBaseParamViewModel param)
    {
      if (!CurrentDefinitionMatchesGhDoc())
        return false;

      // Make sure that item is not null
      if (param == null)
        return false;

      // Make sure that item does not already exist in a collection
      if (Outputs.Where(o => o.Guid == param.Guid).Count() > 0)
        return false;

      // Add item to the collection
      Outputs.Add(param);
      return true;
    }

    /// <summary>
    /// Removes input parameter from the list
    /// </summary>
    public bool RemoveInput(IBaseParamViewModel param)
    {
      // Make sure that item is not null
      if (param == null)
        return false;

      // Make sure that item exists in a collection
      var existing = Inputs.Where(o => o.Guid == param.Guid).FirstOrDefault();
      if (existing == null)
        return false;

      // The removal is posted to the scheduler of the calling thread's synchronization context,
      // and true is returned before it runs. FromCurrentSynchronizationContext throws on a thread
      // without a context.
      TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
      var ignore = Task.Factory.StartNew(
          () =>
          {
            Inputs.Remove(existing);
          },
          CancellationToken.None,
          TaskCreationOptions.None,
          uiScheduler);

      return true;
    }

    /// <summary>
    /// Removes output parameter from the list
    /// </summary>
    public bool RemoveOutput(IBaseParamViewModel param)
    {
      // Make sure that item is not null
      if (param == null)
        return false;

      // Make sure that item exists in a collection
      var existing = Outputs.Where(o => o.Guid == param.Guid).FirstOrDefault();
      if (existing == null)
        return false;

      // Unlike RemoveInput, this removal is synchronous on the current thread's dispatcher, so the
      // item is gone when true is returned.
      System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke
        (
          new Action(()=> { Outputs.Remove(existing); }),
          System.Windows.Threading.DispatcherPriority.ContextIdle
        );
      return true;
    }

    /// <summary>
    /// Removes input parameter by the guid from the list
    /// </summary>
    public bool RemoveInput(Guid guid)
    {
      // An unknown guid yields null, and the overload then returns false.
      var param = GetInput(guid);
      return RemoveInput(param);
    }
    /// <summary>
    /// Removes output parameter by the guid from the list
    /// </summary>
    public bool RemoveOutput(Guid guid)
    {
      var param = GetOutput(guid);
      return RemoveOutput(param);
    }

    /// <summary>
    /// Adds input group to the list
    /// </summary>
    public bool AddInputGroup(SdIoGroupInfo group)
    {
      //check if Guid Exist in a dictionary, if doesn't - add it
      if (!Dataframe.InputGroups.ContainsKey(group.Guid))
      {
        Dataframe.InputGroups.Add(group.Guid, group);
        return true;
      }

      return false;
    }

    public bool AddOutputGroup(SdIoGroupInfo group)
    {
      //check if Guid Exist in a dictionary, if doesn't - add it
      if (!Dataframe.OutputGroups.ContainsKey(group.Guid))
      {
        Dataframe.OutputGroups.Add(group.Guid, group);
        return true;
      }

      return false;
    }

    public bool RemoveInputGroup(Guid guid)
    {
      //remove entry with chosen guid and return true, if smth happen, return false instead
      return Dataframe.InputGroups.Remove(guid);
    }

    public bool RemoveOutputGroup(Guid guid)
    {
      return Dataframe.OutputGroups.Remove(guid);
    }

    public IBaseParamViewModel GetInput(Guid guid)
    {
      return Inputs.Where(o => o.Guid == guid).FirstOrDefault();
    }

    public IBaseParamViewModel GetOutput(Guid guid)
    {
      return Outputs.Where(o => o.Guid == guid).FirstOrDefault();
    }

    public void CopyPlatformBackendModelId()
    {
      // SetText throws if the id is still null, which happens before an upload has completed.
      Clipboard.SetText(PlatformBackendModelId);
      EditorInstance.ShowSuccessMessage("Platform ID copied to clipboard");
    }

    public void CopyModelBackendModelId()
    {
      Clipboard.SetText(ModelBackendModelId);
      EditorInstance.ShowSuccessMessage("Model ID copied to clipboard");
    }

    /// <summary>
    /// Rebuilds RuntimeMessages from scratch on every call, so callers must run it on the UI
    /// thread. Messages come from vettable components, a check for missing inputs or outputs,
    /// summary messages and the app-name rule.
    /// </summary>
    public ISdVettingReport VetDefinition(Document doc)
    {
      RuntimeMessages.Clear();

      // Vets each potential vetting component in the canvas
      var msgs = new List<ISdRuntimeMessage>();
      // Only objects that implement ISdVettableComponent add messages. All other canvas objects
      // are ignored.
      foreach (var obj in doc.Objects)
      {
        if (obj is ISdVettableComponent vett)
        {
          var vettingReport = vett.Vet();
          msgs.AddRange(vettingReport.AllRuntimeMessages);
        }
      }

      bool noInputs=false;
      bool noOutputs=false;
      var payload = GhInputParsing.ReadGrasshopperDocumentMetadata(doc);
      noInputs = payload.InputParameters.Count()==0;
      noOutputs = payload.OutputParameters.Count()==0;

      // At most one of the three no-input/no-output messages is added, with the combined message
      // taking precedence.
      if (noInputs && noOutputs)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_ERR_7));
      else if (noInputs)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_WARN_2));
      else if (noOutputs)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_WARN_3));

      // Only IDE-origin errors are counted here. This count is taken before the app-name message
      // is added, so that message does not trigger the summary entry.
      var numberOfErrors = msgs.Where(o => o.Severity == SdRuntimeMessageSeverity.Error && o.Origin == SdRuntimeMessageOrigin.IDE).Count();
      if (numberOfErrors > 0)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_ERR_1));

      var numberOfWarnings = msgs.Where(o => o.Severity == SdRuntimeMessageSeverity.Warning && o.Origin == SdRuntimeMessageOrigin.IDE).Count();
      if (numberOfWarnings > 0)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_WARN_1));

      //check if app name is not null and its length is at least 5 characters long
      if (Dataframe.AppName == null || Dataframe.AppName.Length < 5)
        msgs.Add(RuntimeMessageProvider.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_ERR_8));



      var report = VettingReportTypedFactory.CreateVettingReport(msgs);

      // The counters come from the built report, not from msgs, so they reflect how the factory
      // classifies fatal errors and warnings.
      ErrorCount = report.IdeFatalErrors.Count();
      WarningCount = report.IdeWarnings.Count();

      // Errors are added before warnings, which fixes their display order in the dialog.
      foreach (var error in report.IdeFatalErrors)
        this.RuntimeMessages.Add(AppEditorViewModelFactory.CreateRuntimeMessageViewModel(error));

      foreach (var warning in report.IdeWarnings)
        this.RuntimeMessages.Add(AppEditorViewModelFactory.CreateRuntimeMessageViewModel(warning));
      return report;

    }

    public void RedrawInputs()
    {
      InputViewSource.Refresh();
    }

    public void RedrawOutputs()
    {
      OutputViewSource.Refresh();
    }

    public void LoadDocumentPayload(IDocumentPayload payload)
    {
      Dataframe.AppName= payload.AppName;
      Dataframe.AppDescription = payload.Description;
      Dataframe.DocumentName = payload.DocumentName;
      Dataframe.UnitSystem = payload.ToleranceSettings.UnitSystem;
      // Matches the option by comparing the unit system's numeric values. If no option matches,
      // SelectedUnitSystem becomes null.
      Dataframe.SelectedUnitSystem = Dataframe.UnitOptions.Where(o => (int)o.UnitSystem == (byte)Dataframe.UnitSystem).FirstOrDefault();
      Dataframe.AbsoluteTolerance = payload.ToleranceSettings.AbsoluteTolerance;
      Dataframe.RelativeTolerance = payload.ToleranceSettings.RelativeTolerance;
      Dataframe.AngleTolerance = payload.ToleranceSettings.AngleToleranceDegrees;
    }

    #endregion

    #region Ctor

    public DefinitionViewModel(IIocContainer container, Document document)
    {
      Container = container;
      doc = document;

      // Vetting is driven by the end of each solution of this document. The handler is not removed
      // here, so the document keeps this view model referenced.
      doc.SolutionEnd += Doc_SolutionEnd;

      EditorInstance = Container.Resolve<IEditorInstance>();

      RuntimeMessageProvider = Container.Resolve<ISdRuntimeMessageTypedFactory>();
      GhInputParsing = Container.Resolve<IGhInputParsing>();
      GeometryBackendUtil = Container.Resolve<IGeometryBackendUtil>();
      InstanceInfoPublic = Container.Resolve<IInstanceInfoPublic>();

      var modelUnitSystem = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;

      var absoluteTolerance = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
      var relativeTolerance = Rhino.RhinoDoc.ActiveDoc.ModelRelativeTolerance;
      var angleTolerance = Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceDegrees;
      AppEditorViewModelFactory = Container.Resolve<IAppEditorViewModelTypedFactory>();
      Dataframe = AppEditorViewModelFactory.CreateSdDefinitionDataframeViewModel(absoluteTolerance, relativeTolerance, angleTolerance, modelUnitSystem);
      Inputs = new ObservableCollection<IBaseParamViewModel>();
      Outputs = new ObservableCollection<IBaseParamViewModel>();
      // Sorting by ParamUiIndex is applied on the default views. Changing ParamUiIndex later needs
      // RedrawInputs or RedrawOutputs to re-sort.
      InputViewSource = (CollectionView)CollectionViewSource.GetDefaultView(Inputs);
      OutputViewSource = (CollectionView)CollectionViewSource.GetDefaultView(Outputs);
      InputViewSource.SortDescriptions.Add(new SortDescription(nameof(IBaseParamViewModel.ParamUiIndex), ListSortDirection.Ascending));
      OutputViewSource.SortDescriptions.Add(new SortDescription(nameof(IBaseParamViewModel.ParamUiIndex), ListSortDirection.Ascending));
      // This subscription is added after Dataframe is first assigned, so later changes write
      // metadata back to the document.
      Dataframe.PropertyChanged += Dataframe_PropertyChanged;
      RuntimeGuid = document.DocumentID;
      UploadCommand = new RelayCommand(Upload);
      ContinueUploadCommand = new RelayCommand(ContinueUpload);
      GoBackCommand = new RelayCommand(GoBack);
      RuntimeMessages = new AdvancedCollection<IRuntimeMessageViewModel>();
      AllowProceed = true;
      HideUploadErrorMessageCommand = new RelayCommand(HideUploadErrorMessage);
      CopyPlatformBackendModelIdCommand = new RelayCommand(CopyPlatformBackendModelId);
      CopyModelBackendModelIdCommand=new RelayCommand(CopyModelBackendModelId);
      ErrorCounterClickedCommand = new RelayCommand(ErrorCounterClicked);
      ShowScriptCheckingNotificationCommand = new RelayCommand(ShowScriptCheckingNotification);
      HideScriptCheckingNotificationCommand = new RelayCommand(HideScriptCheckingNotification);
    }

    /// <summary>
    /// Refreshes AllowProceed and the report text first. Any runtime message, whether error or
    /// warning, opens the dialog instead of uploading. ContinueUpload is then reached only through
    /// ContinueUploadCommand.
    /// </summary>
    public void Upload()
    {
      //update the allow proceed property before checking it
      UpdateAllowProceed();

      // Open the dialog to show the error(s) and deny proceed
      if (RuntimeMessages.Count > 0)
      {
        //hide the edit plane, besides active canvas page etc
        RuntimeMessagesVisible = true;
        return;
      }
      ContinueUpload();
    }

    /// <summary>
    /// Runs as async void, so an exception thrown before the first await or outside the inner try
    /// blocks is not caught by the caller. Every path that can end the upload must reset
    /// UploadRunning, or the view stays in its running state.
    /// </summary>
    public async void ContinueUpload()
    {
      UploadRunning = true;

      EditorInstance.ShowSuccessMessage("Model upload has started!");

      // The file name is AppName plus ".gh", so an app called "Chair" is saved and submitted as
      // "Chair.gh".
      var filename = this.Dataframe.AppName + ".gh";
      var filepath = SaveGrasshopperFile(filename);

      // First the new model request is sent to the new elvidex model backend
      RuntimeMessagesVisible = false;
      // The dialog is hidden before the request is awaited, so it closes even when the upload
      // later fails.
      var context=await EditorInstance.SubmitNewModelRequest(Dataframe.ToSdCreateModelRequest(filename), filepath);

      // A null context means the model request was not accepted, so the method stops before
      // watching or publishing.
      if (context==null)
      {
        UploadRunning = false;
        return;
      }

      // A missing geometry backend id only triggers a message. The watch step below still runs
      // with this context.
      Application.Current.Dispatcher.Invoke(()=> {
        if (context.GeometryBackendModelId == null)
        {
          EditorInstance.ShowErrorMessage("Unable to upload");
        }

      }, System.Windows.Threading.DispatcherPriority.ContextIdle);

      //save to display for the user
      PlatformBackendModelId = context.PlatformModelId;
      ModelBackendModelId = context.GeometryBackendModelId;

      // After the upload, we get the status from the watcher
      var watchResult = await EditorInstance.WatchUploadProcess(context);

      // From the watcher we should get the status
      SdModelStatus status = SdModelStatus.Denied;
      // A null watch result keeps the Denied default. Neither the publish branch nor the
      // error-banner branch runs, and only the final reset of UploadRunning applies.
      if (watchResult != null)
      {
        status = SdModelStatusUtil.FromModelStatusEnum(watchResult.Model.Status);

        GeometryBackendUploadMessage = watchResult.Model.Msg;
      }

      // If we get the status and no error, we publish the result
      if (watchResult != null)
      {
        // Only Confirmed and Pending lead to publishing. Every other status shows the
        // upload error banner instead.
        if ((status == SdModelStatus.Confirmed) || (status == SdModelStatus.Pending))
        {
          async Task uploadParameterValues()
          {
            // When front-end scripts are still pending, default values are not uploaded here. Only
            // the notification is shown, and finalizing still goes ahead with the
            // Pending status.
            if (status == SdModelStatus.Pending)
            {
              ShowScriptCheckingNotification();
              return;
            }

            try
            {
              var sessionContext = await context.GeometryBackendClient.GetSessionContext(context.PlatformModelId, context.PlatformClient, context.Scopes);
              // This is a lazy LINQ query, so Export runs once for Count() and again when
              // UploadSdtfAsset enumerates it. Any side effects of Export happen twice.
              var gbParams = Inputs.Select(vm => vm.Export(GeometryBackendUtil, sessionContext));
              // With no inputs, neither an asset upload nor a save of default values is attempted.
              if (gbParams.Count() > 0)
              {
                var sdtfObj = await sessionContext.GeometryBackendClient.UploadSdtfAsset(sessionContext, gbParams);
                await sessionContext.GeometryBackendClient.SaveParameterDefaultValues(sessionContext, sdtfObj);
              }
            }
            catch (Exception e)
            {
              Application.Current.Dispatcher.Invoke(()=> { EditorInstance.ShowErrorMessage(e.Message); },System.Windows.Threading.DispatcherPriority.ContextIdle);
              Application.Current.Dispatcher.Invoke(()=> { UploadRunning = false; }, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
          }

          // Dispatcher.Invoke<Task> returns the Task produced by the local function, and awaiting
          // it makes finalizing wait until default values are saved. Without the outer await,
          // FinalizeModelUpload could run before the parameter defaults are stored.
          await Application.Current.Dispatcher.Invoke<Task>(uploadParameterValues, System.Windows.Threading.DispatcherPriority.ContextIdle);

          // Publish the uploaded model
          var res = await EditorInstance.FinalizeModelUpload(PlatformBackendModelId, status);

          Application.Current.Dispatcher.Invoke(() =>
          {
            try
            {
              // A null result from finalizing ends the upload without a success or error message.
              if (res == null)
              {
                UploadRunning = false;
                return;
              }

              if (res.Success)
              {
                Application.Current.Dispatcher.Invoke(()=> { EditorInstance.ShowSuccessMessage("Your model has been uploaded!"); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                Application.Current.Dispatcher.Invoke(()=> { UploadRunning = false; }, System.Windows.Threading.DispatcherPriority.ContextIdle);
              }
              else
              {
                Application.Current.Dispatcher.Invoke(()=> { EditorInstance.ShowErrorMessage("Failed to finalize model upload"); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                Application.Current.Dispatcher.Invoke(()=> { UploadRunning = false; }, System.Windows.Threading.DispatcherPriority.ContextIdle);
              }
            }
            catch (Exception e)
            {
              Application.Current.Dispatcher.Invoke(()=> { EditorInstance.ShowErrorMessage(e.Message); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
              Application.Current.Dispatcher.Invoke(()=> { UploadRunning = false; }, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
          }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
        else
        {
          Application.Current.Dispatcher.Invoke(ShowUploadErrorMessage, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
      }

      // This reset runs on every path that reaches the end, including after the publish branch, so
      // UploadRunning is false once the method completes.
      Application.Current.Dispatcher.Invoke(()=> { UploadRunning = false; }, System.Windows.Threading.DispatcherPriority.ContextIdle);
    }

    public void GoBack()
    {
      RuntimeMessagesVisible = false;
    }

    public void ErrorCounterClicked()
    {
      // Opening the error pane by hand always blocks proceeding. Only UpdateAllowProceed sets it
      // back.
      AllowProceed = false;

      if(VettingReport.AllRuntimeMessages.Count() == 0)
      {
        RuntimeReportText= NO_MESSAGES;
      }
      else
      {
        RuntimeReportText = HAS_ERRORS_OR_WARNINGS;
      }
      RuntimeMessagesVisible = true;
    }

    public void ShowScriptCheckingNotification()
    {
      ScriptCheckingNotificationVisible = true;
    }

    public void HideScriptCheckingNotification()
    {
      ScriptCheckingNotificationVisible = false;
    }

    private string SaveGrasshopperFile(string filename)
    {
      GH_DocumentIO docIo = new GH_DocumentIO(doc);
      // Saves without prompting to the path chosen by PathController, and that path is then
      // uploaded.
      var path = PathController.GetSavePath(filename);
      docIo.SaveQuiet(path);
      return path;
    }

    public void UpdateAllowProceed()
    {
      // Throws if no vetting has run yet, because VettingReport is still null then.
      if (VettingReport.AllRuntimeMessages.Count() == 0)
      {
        RuntimeReportText = NO_MESSAGES;
      }
      else
      {
        RuntimeReportText = HAS_ERRORS_OR_WARNINGS;
      }
      // Proceeding is allowed only when there are no ERROR messages. Warnings change the text but
      // do not block.
      AllowProceed = VettingReport.AllRuntimeMessages.Where(o => o.Severity == SdRuntimeMessageSeverity.Error).Count() == 0;
    }

    public void ShowUploadErrorMessage()
    {
      UploadErrorVisible = true;
    }

    public void HideUploadErrorMessage()
    {
      UploadErrorVisible = false;
    }

    /// <summary>
    /// The dataframe propertychanged event is used here to handle group objects for inputs and outputs
    /// </summary>
    private void Dataframe_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Write metadata to the document, to track changes
      WriteMetadata();

      // A redraw is queued on the UI thread at ContextIdle priority, so it runs after pending
      // layout work. The Task.Run wrapper keeps this handler from blocking.
      if (e.PropertyName == nameof(Dataframe.InputGroups) || e.PropertyName == nameof(Dataframe.OutputGroups))
      {
        //apply the sort
        var ignore = Task.Run(() =>
        {
          Application.Current.Dispatcher.Invoke(() =>
          {
            RedrawInputs();
            RedrawOutputs();
          }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        });
      }
      else if (e.PropertyName == nameof(VettingReport))
      {
        if (VettingReport !=null)
        {
          ErrorCount = VettingReport.IdeFatalErrors.Count();
          WarningCount = VettingReport.IdeWarnings.Count();
        }
      }
      else if(e.PropertyName == nameof(Dataframe.AppName))
      {
        //vet the definition
        if (InstanceInfoPublic != null && !InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
        {
          VettingReport = VetDefinition(doc);
        }
      }
      
    }

    /// <summary>
    /// The solution end event is used technically to handle the vetting of the definition
    /// </summary>
    private void Doc_SolutionEnd(object sender, GH_SolutionEventArgs e)
    {
      // As with the AppName path, there is no vetting in headless worker mode or without instance
      // info.
      if (InstanceInfoPublic == null || InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode) return;

      VettingReport = VetDefinition(doc);
    }

    #endregion

    public event EventHandler ReadFromDocumentInvoked;
    public void OnReadFromDocumentInvoked(ReadWriteEventArgs e)
    {
      ReadFromDocumentInvoked?.Invoke(this, e);
    }

    public event EventHandler WriteToDocumentInvoked;
    public void OnWriteToDocumentInvoked(ReadWriteEventArgs e)
    {
      WriteToDocumentInvoked?.Invoke(this, e);
    }
  }
}
