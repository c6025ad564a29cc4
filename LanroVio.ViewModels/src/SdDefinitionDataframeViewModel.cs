#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDexMVVM;
using TalviRix;
using TalviRix.Models;

#endregion

namespace LanroVio.ViewModels
{
    /// <summary>
    ///     Dataframe ViewModel used to capture the section of the editor UI that contains
    ///     the model metadata and tolerances.
    /// </summary>
    public interface ISdDefinitionDataframeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        ///     Name for this model.
        /// </summary>
        string AppName { get; set; }

        /// <summary>
        ///     Description of this model.
        /// </summary>
        string AppDescription { get; set; }

        /// <summary>
        ///     Defines if the model is public or not.
        /// </summary>
        bool IsPublic { get; set; }

        /// <summary>
        ///     Indicates whether to use global access domains.
        /// </summary>
        bool UseGlobalDomains { get; set; }

        /// <summary>
        ///     List of unit system ViewModels.
        /// </summary>
        List<IUnitSystemViewModel> UnitOptions { get; set; }

        /// <summary>
        ///     Currently selected unit index.
        /// </summary>
        int SelectedUnitIndex { get; set; }

        /// <summary>
        ///     Currently selected unit system.
        /// </summary>
        IUnitSystemViewModel SelectedUnitSystem { get; set; }

        /// <summary>
        ///     Absolute tolerance.
        /// </summary>
        double AbsoluteTolerance { get; set; }

        /// <summary>
        ///     Relative tolerance.
        /// </summary>
        double RelativeTolerance { get; set; }

        /// <summary>
        ///     Angle tolerance.
        /// </summary>
        double AngleTolerance { get; set; }

        /// <summary>
        ///     Positive infinity, for use in bindings.
        /// </summary>
        double PositiveInfinity { get; }

        /// <summary>
        ///     Distance display precision for Rhino viewport.
        /// </summary>
        int DistanceDisplayPrecision { get; set; }

        /// <summary>
        ///     Documents name.
        /// </summary>
        string DocumentName { get; set; }

        /// <summary>
        ///     Unit system.
        /// </summary>
        int UnitSystem { get; set; }

        /// <summary>
        ///     Input group definitions
        /// </summary>
        Dictionary<Guid, SdIoGroupInfo> InputGroups { get; set; }

        /// <summary>
        ///     Output group definitions
        /// </summary>
        Dictionary<Guid, SdIoGroupInfo> OutputGroups { get; set; }

        /// <summary>
        ///     Populates the properties from a clone of the incoming dataframe.
        /// </summary>
        /// <param name="dframe">Incoming dataframe.</param>
        void FromDataframe(SdDefinitionDataframe dframe);

        /// <summary>
        ///     Returns a clone of the current dataframe.
        /// </summary>
        /// <returns>Clone of the dataframe property.</returns>
        SdDefinitionDataframe ToDataframe();

        /// <summary>
        ///     Returns a create model dto for upload
        /// </summary>
        ModelCreateDto ToSdCreateModelRequest(string filename);
    }

    /// <summary>
    ///     Dataframe ViewModel used to capture the section of the editor UI that contains
    ///     the model metadata and tolerances.
    /// </summary>
    public class SdDefinitionDataframeViewModel : BaseViewModel, ISdDefinitionDataframeViewModel
    {
        private string _appName;
        private string _appDescription;
        private bool _isPublic;
        private bool _useGlobalDomains;
        private List<IUnitSystemViewModel> _unitOptions;
        private int _selectedUnitIndex;
        private IUnitSystemViewModel _selectedUnitSystem;
        private double _absoluteTolerance;
        private double _relativeTolerance;
        private double _angleTolerance;
        private int _distDisplayPrecision;
        private string _docName;
        private int _unitSystem;
        private Dictionary<Guid, SdIoGroupInfo> _inputGroups;
        private Dictionary<Guid, SdIoGroupInfo> _outputGroups;
        private IAppEditorViewModelTypedFactory _appEditorViewModeFactory;

        /// <summary>
        ///     Name for this model.
        /// </summary>
        public string AppName
        {
            get => _appName;
            set
            {
                if (string.Equals(_appName, value, StringComparison.Ordinal))
                    return;
                _appName = value;
                RaisePropertyChanged(@"AppName");
            }
        }

        /// <summary>
        ///     Description of this model.
        /// </summary>
        public string AppDescription
        {
            get => _appDescription;
            set
            {
                if (string.Equals(_appDescription, value, StringComparison.Ordinal))
                    return;
                _appDescription = value;
                RaisePropertyChanged(@"AppDescription");
            }
        }

        /// <summary>
        ///     Defines if the model is public or not.
        /// </summary>
        public bool IsPublic
        {
            get => _isPublic;
            set
            {
                if (_isPublic == value)
                    return;
                _isPublic = value;
                RaisePropertyChanged(@"IsPublic");
            }
        }

        /// <summary>
        ///     Indicates whether to use global access domains.
        /// </summary>
        public bool UseGlobalDomains
        {
            get => _useGlobalDomains;
            set
            {
                if (_useGlobalDomains == value)
                    return;
                _useGlobalDomains = value;
                RaisePropertyChanged(@"UseGlobalDomains");
            }
        }

        /// <summary>
        ///     List of unit system ViewModels.
        /// </summary>
        public List<IUnitSystemViewModel> UnitOptions
        {
            get => _unitOptions;
            set
            {
                if (Equals(_unitOptions, value))
                    return;
                _unitOptions = value;
                RaisePropertyChanged(@"UnitOptions");
            }
        }

        /// <summary>
        ///     Currently selected unit index.
        /// </summary>
        public int SelectedUnitIndex
        {
            get => _selectedUnitIndex;
            set
            {
                if (_selectedUnitIndex == value)
                    return;
                _selectedUnitIndex = value;
                RaisePropertyChanged(@"SelectedUnitIndex");
            }
        }

        /// <summary>
        ///     Currently selected unit system.
        /// </summary>
        public IUnitSystemViewModel SelectedUnitSystem
        {
            get => _selectedUnitSystem;
            set
            {
                if (Equals(_selectedUnitSystem, value))
                    return;
                _selectedUnitSystem = value;
                RaisePropertyChanged(@"SelectedUnitSystem");
            }
        }

        /// <summary>
        ///     Absolute tolerance.
        /// </summary>
        public double AbsoluteTolerance
        {
            get => _absoluteTolerance;
            set
            {
                if (_absoluteTolerance == value)
                    return;
                _absoluteTolerance = value;
                RaisePropertyChanged(@"AbsoluteTolerance");
            }
        }

        /// <summary>
        ///     Relative tolerance.
        /// </summary>
        public double RelativeTolerance
        {
            get => _relativeTolerance;
            set
            {
                if (_relativeTolerance == value)
                    return;
                _relativeTolerance = value;
                RaisePropertyChanged(@"RelativeTolerance");
            }
        }

        /// <summary>
        ///     Angle tolerance.
        /// </summary>
        public double AngleTolerance
        {
            get => _angleTolerance;
            set
            {
                if (_angleTolerance == value)
                    return;
                _angleTolerance = value;
                RaisePropertyChanged(@"AngleTolerance");
            }
        }

        /// <summary>
        ///     Positive infinity, for use in bindings.
        /// </summary>
        public double PositiveInfinity => double.PositiveInfinity;

        /// <summary>
        ///     Distance display precision for Rhino viewport.
        /// </summary>
        public int DistanceDisplayPrecision
        {
            get => _distDisplayPrecision;
            set
            {
                if (_distDisplayPrecision == value)
                    return;
                _distDisplayPrecision = value;
                RaisePropertyChanged(@"DistanceDisplayPrecision");
            }
        }

        /// <summary>
        ///     Documents name.
        /// </summary>
        public string DocumentName
        {
            get => _docName;
            set
            {
                if (string.Equals(_docName, value, StringComparison.Ordinal))
                    return;
                _docName = value;
                RaisePropertyChanged(@"DocumentName");
            }
        }

        /// <summary>
        ///     Unit system.
        /// </summary>
        public int UnitSystem
        {
            get => _unitSystem;
            set
            {
                if (_unitSystem == value)
                    return;
                _unitSystem = value;
                RaisePropertyChanged(@"UnitSystem");
            }
        }

        /// <summary>
        ///     Input group definitions
        /// </summary>
        public Dictionary<Guid, SdIoGroupInfo> InputGroups
        {
            get => _inputGroups;
            set
            {
                if (Equals(_inputGroups, value))
                    return;
                _inputGroups = value;
                RaisePropertyChanged(@"InputGroups");
            }
        }

        /// <summary>
        ///     Output group definitions
        /// </summary>
        public Dictionary<Guid, SdIoGroupInfo> OutputGroups
        {
            get => _outputGroups;
            set
            {
                if (Equals(_outputGroups, value))
                    return;
                _outputGroups = value;
                RaisePropertyChanged(@"OutputGroups");
            }
        }

        private IAppEditorViewModelTypedFactory AppEditorViewModeFactory
        {
            get => _appEditorViewModeFactory;
            set
            {
                if (Equals(_appEditorViewModeFactory, value))
                    return;
                _appEditorViewModeFactory = value;
                RaisePropertyChanged(@"AppEditorViewModeFactory");
            }
        }

        public SdDefinitionDataframeViewModel(
            double absoluteTolerance,
            double relativeTolerance,
            double angleTolerance,
            UnitSystem unitSystem,
            IAppEditorViewModelTypedFactory appEditorViewModeFactory
        )
        {
            // The factory must be set first, because PopulateUnits reads it to build the unit
            // options.
            AppEditorViewModeFactory = appEditorViewModeFactory;
            AbsoluteTolerance = absoluteTolerance;
            RelativeTolerance = relativeTolerance;
            AngleTolerance = angleTolerance;
            // The handler is attached before PopulateUnits, so the SelectedUnitSystem set there
            // already syncs UnitSystem and SelectedUnitIndex through it.
            PropertyChanged += SdDefinitionDataframeViewModel_PropertyChanged;
            PopulateUnits(unitSystem);
        }

        /// <summary>
        ///     Populates the properties from a clone of the incoming dataframe.
        /// </summary>
        /// <param name="dframe">Incoming dataframe.</param>
        public void FromDataframe(SdDefinitionDataframe dframe)
        {
            // Names and groups are read from a clone, so this view model does not hold the
            // caller's dictionaries; the tolerances are plain values read straight from the
            // incoming frame.
            var dfClone = dframe.Clone();
            AppName = dfClone.AppName;
            AppDescription = dfClone.AppDescription;
            DocumentName = dfClone.DocumentName;
            InputGroups = dfClone.InputGroups;
            OutputGroups = dfClone.OutputGroups;

            // A tolerance of zero or below counts as unset and keeps the value passed to the
            // constructor.
            if (dframe.AbsoluteTolerance > 0)
                AbsoluteTolerance = dframe.AbsoluteTolerance;
            if (dframe.RelativeTolerance > 0)
                RelativeTolerance = dframe.RelativeTolerance;
            if (dframe.AngleTolerance > 0)
                AngleTolerance = dframe.AngleTolerance;

            // A unit system of zero or below keeps the current selection. If no option matches,
            // the current selection is kept as well, so UnitSystem and SelectedUnitIndex keep
            // their old values.
            if (dframe.UnitSystem > 0)
                SelectedUnitSystem = UnitOptions
                    .Where(o => (int) o.UnitSystem == dframe.UnitSystem)
                    .FirstOrDefault() ?? SelectedUnitSystem;
        }

        /// <summary>
        ///     Returns a clone of the current dataframe.
        /// </summary>
        /// <returns>Clone of the dataframe property.</returns>
        public SdDefinitionDataframe ToDataframe()
        {
            // SelectedUnitSystem must not be null here, since its unit system is read directly.
            var df = new SdDefinitionDataframe
            {
                AppName = AppName,
                AppDescription = AppDescription,
                InputGroups = InputGroups,
                OutputGroups = OutputGroups,
                AbsoluteTolerance = AbsoluteTolerance,
                RelativeTolerance = RelativeTolerance,
                AngleTolerance = AngleTolerance,
                UnitSystem = (int) SelectedUnitSystem.UnitSystem
            };

            // The groups are passed by reference into the new frame, and returning a clone keeps
            // the caller from sharing them with this view model.
            return df.Clone();
        }

        /// <summary>
        ///     Returns a create model dto for upload
        /// </summary>
        public ModelCreateDto ToSdCreateModelRequest(string filename)
        {
            // Only a final extension of exactly "ghx" (case-sensitive) selects ghx; every other
            // name, including one with no dot, maps to gh.
            var fileType = filename.Split('.').Last() == "ghx"
                ? ModelFileTypeEnum.GhAnyCode
                : ModelFileTypeEnum.Gh;
            var req = new ModelCreateDto
            {
                Title = AppName,
                Description = AppDescription,
                Filename = filename,
                FileType = fileType,
                UseGlobalAccessdomains = UseGlobalDomains,
                Backendaccess = true
            };

            // A model that is not public is sent as Unlisted, never as Private.
            if (IsPublic)
                req.Visibility = VisibilityEnum.Public;
            else
                req.Visibility = VisibilityEnum.Unlisted;

            return req;
        }

        /// <summary>
        ///     Gets this AppDescription member.
        /// </summary>
        public string GetAppDescription()
        {
            return AppDescription;
        }

        /// <summary>
        ///     Gets this AppName member.
        /// </summary>
        public string GetAppName()
        {
            return AppName;
        }

        /// <summary>
        ///     Gets this DocumentName member.
        /// </summary>
        public string GetDocumentName()
        {
            return DocumentName;
        }

        /// <summary>
        ///     Sets this AppDescription member.
        /// </summary>
        public void SetAppDescription(string appDescription)
        {
            AppDescription = appDescription;
        }

        /// <summary>
        ///     Sets this AppName member.
        /// </summary>
        public void SetAppName(string appName)
        {
            AppName = appName;
        }

        /// <summary>
        ///     Sets this DocumentName member.
        /// </summary>
        public void SetDocumentName(string docName)
        {
            DocumentName = docName;
        }

        /// <summary>
        ///     Populates the unit options and selects the given unit system.
        /// </summary>
        public void PopulateUnits(UnitSystem selectedUnitSystem)
        {
            // Create VMs by factory
            var factory = AppEditorViewModeFactory;
            // The order of this list fixes the meaning of SelectedUnitIndex, and the fallback
            // index below depends on it.
            UnitOptions = new List<IUnitSystemViewModel>
            {
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Microns),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Millimeters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Centimeters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Meters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Kilometers),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Microinches),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Mils),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Inches),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Feet),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Miles),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Angstroms),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Nanometers),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Decimeters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Dekameters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Hectometers),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Megameters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Gigameters),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Yards),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.PrinterPoint),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.PrinterPica),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.NauticalMile),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Astronomical),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.LightYears),
                factory.CreateUnitSystemViewModel(Rhino.UnitSystem.Parsecs)
            };

            // Select the unit system based on the set property
            var index = UnitOptions.IndexOf(UnitOptions
                .Where(o => o.UnitSystem == selectedUnitSystem)
                .FirstOrDefault());
            // IndexOf(null) returns -1 when no option matches, which falls through to the default.
            if (index >= 0 && index < UnitOptions.Count)
                SelectedUnitIndex = index;
            else
                SelectedUnitIndex = 1; // Default to Millimeters
            // This set goes through the change handler, which writes UnitSystem and the index
            // again.
            SelectedUnitSystem = UnitOptions[SelectedUnitIndex];
        }

        /// <summary>
        /// Keeps UnitSystem and SelectedUnitIndex in step with SelectedUnitSystem. A null selection
        /// is ignored, so the last values stay.
        /// </summary>
        private void SdDefinitionDataframeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Change unit
            if (e.PropertyName == @"SelectedUnitSystem"
                && SelectedUnitSystem != null)
            {
                UnitSystem = (int) SelectedUnitSystem.UnitSystem;
                // Setting the index back does not cause a loop, because the handler reacts only to
                // SelectedUnitSystem.
                SelectedUnitIndex = UnitOptions.IndexOf(SelectedUnitSystem);
            }
        }
    }
}
