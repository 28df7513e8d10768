/*
 * Backs the lab editor view by building one LabEditorParameterViewModel for each lab-flagged
 * memory map entry of a UserMemory, writing saved override values into that memory, and exposing a
 * searchable, filtered list plus limit details for the selected row. The list is populated once
 * both UserMemory and SavedOverrides have been set, in either order; setting overrides again later
 * only re-applies their values. Edits come back through each row's Parameter_Default change event:
 * while WatchUpdate is true and the value parses within the row's internal limits, it is written
 * to memory and offered to OnUserMemoryUpdating subscribers, who may cancel and so force a reload
 * from memory. The hex file commands load and save the whole memory image, and the memory's
 * GuidAutoUpdateAllowed flag is switched off while populating and while the update event is
 * raised.
 */
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class LabEditorViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Receives the info, warning and error messages from the hex file commands, and the error
        /// raised when a user memory update fails.
        /// </summary>
        protected readonly IAppLogger Logger;

        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// Passed to the open and save dialogs as the default extension. The filter below limits
        /// both dialogs to the same kind of file.
        /// </summary>
        private const string HEX_FILE_EXTENSION = ".mot";

        private const string HEX_FILE_FILTER = "Motorola Hex Files (*.mot)|*.mot";

        /// <summary>
        /// A memory map entry becomes a lab parameter only when its GUI_Lab column equals this
        /// value, compared without regard to case.
        /// </summary>
        private const string PARAMETER_VALUE_YES = "Y";

        /// <summary>
        /// The entry with this parameter name is always left out of the lab list, even when it is
        /// flagged for lab use.
        /// </summary>
        private const string PARAMETER_NVSERNUM = "_nvSerNum";

        /// <summary>
        /// Shown for all four limit fields when no parameter, or no map entry, is available for the
        /// help panel.
        /// </summary>
        private const string DEFAULT_VALUE = "0";

        /// <summary>
        /// Holds the memory image that every row reads from and writes to. Most methods dereference
        /// it without a null check, so it must be set before rows exist or commands run.
        /// </summary>
        private UserMemory _userMemory;

        /// <summary>
        /// Holds the overrides looked up by name in GetOverrideModel. Null here means population
        /// has not been triggered; Reset replaces it with an empty list.
        /// </summary>
        private IEnumerable<ProgramConfigurationOverrideModel> _savedOverrides;

        private bool _isSelected;

        private bool _enableSearch;

        private string _searchContent;

        private string _serialNumberAsBase36;

        private IdValueText _selectedParameterDisplay;

        private IdValueText _selectedHorsePower;

        private ObservableCollection<LabEditorParameterViewModel> _parameter;

        private LabEditorParameterViewModel _selectedParameter;

        private string _internal_Min_Value;

        private string _internal_Max_Value;

        private string _external_Min_Value;

        private string _external_Max_Value;

        private string _default_Value;

        private string _size;

        private string _units;

        private bool _isPublishedMode;

        private bool _isReadOnlyMode;

        private ICommand _overriddenCommand;

        private ICommand _loadHexFileCommand;

        private ICommand _saveHexFileCommand;


        /// <summary>
        /// Holds the serial number text shared across all instances. It is written by SerialNum and
        /// again by PopulateData, so the last writer wins.
        /// </summary>
        public static string msNumber = "";

        /// <summary>
        /// Set once the first full population finishes. After that, a new SavedOverrides value is
        /// merged in place rather than rebuilding the list.
        /// </summary>
        protected bool IsDataPopulated;
        #endregion Fields

        #region Events

        /// <summary>
        /// Handlers receive the pending offset, data type and new value. Setting Cancel on the args
        /// makes RaiseUserMemoryChange reload every row from memory.
        /// </summary>
        public delegate void UserMemoryUpdatingEvent(UserMemoryUpdatingEventArgs args);
        public event UserMemoryUpdatingEvent OnUserMemoryUpdating;
        #endregion Events

        #region Constructors

        /// <summary>
        /// Both dependencies are required and are checked before anything else is built. The filter
        /// is attached to the collection's default view, so every view bound to Parameters sees the
        /// same filtering.
        /// </summary>
        public LabEditorViewModel(IAppLogger logger, IInteractivityService interactivityService)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            Logger = logger;

            if (interactivityService == null)
            {
                throw new ArgumentNullException(nameof(interactivityService));
            }

            _interactivityService = interactivityService;

            //Parameters
            Parameters = new ObservableCollection<LabEditorParameterViewModel>();

            //Filtering
            FilteredParameters = CollectionViewSource.GetDefaultView(Parameters);
            // The predicate runs again on every Refresh, which UpdateFilter triggers after search,
            // display or horsepower changes.
            FilteredParameters.Filter = FilterParameters;

            //Intialize the properties
            Intialize();
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Overwrites the shared static serial number. PopulateData also overwrites it with the
        /// memory's base-36 serial.
        /// </summary>
        public static void SerialNum( string _msNumber)
        {
            msNumber = _msNumber;
        }
        /// <summary>
        /// Setting the memory populates the rows only if overrides were already supplied. Otherwise
        /// the SavedOverrides setter does it later. Either way, population runs with WatchUpdate
        /// off, so the rows' initial values are not sent back as edits.
        /// </summary>
        public virtual UserMemory UserMemory
        {
            get
            {
                return _userMemory;
            }
            set
            {
                SetProperty(ref _userMemory, value);
                // Pushes the new memory's base-36 serial into the barcode helper's static state on
                // every assignment.
                BarcodeHelper.SerialNumber = _userMemory.SerialNumberAsBase36;
                if (_savedOverrides == null)
                {
                    return;
                }

                // Stops the change handler from treating the values assigned during population as
                // user edits. IsSelected turns it back on.
                WatchUpdate = false;

                //Populate the data
                PopulateData(_savedOverrides);
            }
        }


        /// <summary>
        /// The second of the two setters that can trigger population. Once rows exist, a new
        /// override set only updates the matching rows and their memory values, so the list and the
        /// current selection stay in place.
        /// </summary>
        public virtual IEnumerable<ProgramConfigurationOverrideModel> SavedOverrides
        {
            get
            {
                return _savedOverrides;
            }
            set
            {
                SetProperty(ref _savedOverrides, value);
                if (_userMemory == null)
                {
                    return;
                }

                // After the first population, existing rows are kept and only overridden values
                // are pushed to memory and rows.
                if (IsDataPopulated)
                {
                    UpdateOverridenData();
                    return;
                }

                WatchUpdate = false;

                //Populate the data
                PopulateData(value);
            }
        }


        /// <summary>
        /// Selecting the editor re-reads every row from memory before it starts watching edits, so
        /// values changed elsewhere, for example by a hex load, show up without being written back.
        /// Deselecting stops edit propagation.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
                if (value)
                {
                    UpdateData();
                    // Enabled only after UpdateData, so the refresh itself never raises a memory
                    // update.
                    WatchUpdate = true;
                }
                else
                {
                    WatchUpdate = false;
                }
            }
        }


        public bool EnableSearch
        {
            get
            {
                return _enableSearch;
            }
            set
            {
                SetProperty(ref _enableSearch, value);
            }
        }


        /// <summary>
        /// An empty string is stored as null, which the filter treats as no search. The filter is
        /// then refreshed on every keystroke.
        /// </summary>
        public string SearchContent
        {
            get
            {
                return _searchContent;
            }
            set
            {
                SetProperty(ref _searchContent, value.Length == 0 ? null : value);
                UpdateFilter();
            }
        }


        public string SerialNumberAsBase36
        {
            get
            {
                return _serialNumberAsBase36;
            }
            set
            {
                SetProperty(ref _serialNumberAsBase36, value);
            }
        }


        /// <summary>
        /// Built in Intialize from the LabParameterDisplay enum. Each item's Id is the enum's
        /// integer value, which FilterParameters compares with 0.
        /// </summary>
        public ICollection<IdValueText> ParameterDisplay { get; set; }


        public ICollection<IdValueText> HorsePowers { get; set; }


        /// <summary>
        /// Changing the display mode re-runs the filter. Id 0 shows all rows; any other Id shows
        /// only overridden rows.
        /// </summary>
        public IdValueText SelectedParameterDisplay
        {
            get
            {
                return _selectedParameterDisplay;
            }
            set
            {
                SetProperty(ref _selectedParameterDisplay, value);
                UpdateFilter();
            }
        }


        /// <summary>
        /// Runs the SetHorsePowerDefaults hook before refreshing, so a derived class can change
        /// memory or rows and have the filter see the result.
        /// </summary>
        public IdValueText SelectedHorsePower
        {
            get
            {
                return _selectedHorsePower;
            }
            set
            {
                SetProperty(ref _selectedHorsePower, value);
                SetHorsePowerDefaults();
                UpdateFilter();
            }
        }


        public ObservableCollection<LabEditorParameterViewModel> Parameters
        {
            get
            {
                return _parameter;
            }
            set
            {
                SetProperty(ref _parameter, value);
            }
        }


        /// <summary>
        /// Default collection view over Parameters; FilterParameters decides which rows are
        /// visible. Its current item becomes the initial selection after population.
        /// </summary>
        public ICollectionView FilteredParameters { get; set; }


        /// <summary>
        /// Every selection change refreshes the help fields below from the memory map entry at the
        /// row's offset.
        /// </summary>
        public LabEditorParameterViewModel SelectedParameter
        {
            get
            {
                return _selectedParameter;
            }
            set
            {
                SetProperty(ref _selectedParameter, value);
                UpdateHelp();
            }
        }


        /// <summary>
        /// This and the following help properties are filled by UpdateHelp from the memory map, not
        /// from the row, and are reset to placeholders by ResetHelp.
        /// </summary>
        public string Internal_Min_Value
        {
            get
            {
                return _internal_Min_Value;
            }
            set
            {
                SetProperty(ref _internal_Min_Value, value);
            }
        }


        public string Internal_Max_Value
        {
            get
            {
                return _internal_Max_Value;
            }
            set
            {
                SetProperty(ref _internal_Max_Value, value);
            }
        }


        public string External_Min_Value
        {
            get
            {
                return _external_Min_Value;
            }
            set
            {
                SetProperty(ref _external_Min_Value, value);
            }
        }


        public string External_Max_Value
        {
            get
            {
                return _external_Max_Value;
            }
            set
            {
                SetProperty(ref _external_Max_Value, value);
            }
        }


        public string Default_Value
        {
            get
            {
                return _default_Value;
            }
            set
            {
                SetProperty(ref _default_Value, value);
            }
        }


        public string Size
        {
            get
            {
                return _size;
            }
            set
            {
                SetProperty(ref _size, value);
            }
        }


        public string Units
        {
            get
            {
                return _units;
            }
            set
            {
                SetProperty(ref _units, value);
            }
        }


        /// <summary>
        /// Gates LabEditorParameterViewModel_ParameterDefaultPropertyChanged. Code that assigns
        /// Parameter_Default in bulk turns it off first, so the assignment is not treated as an
        /// edit and written back.
        /// </summary>
        public bool WatchUpdate { get; set; }
        #region Global Settings Mode Properties

        public bool IsPublishedMode
        {
            get
            {
                return _isPublishedMode;
            }
            set
            {
                SetProperty(ref _isPublishedMode, value);
            }
        }


        public bool IsReadOnlyMode
        {
            get
            {
                return _isReadOnlyMode;
            }
            set
            {
                SetProperty(ref _isReadOnlyMode, value);
            }
        }
        #endregion Global Settings Mode Properties
        #endregion Properties

        #region Commands

        /// <summary>
        /// Created lazily on first read and cached. Assigning a command replaces the cached one.
        /// </summary>
        public ICommand OverriddenCommand
        {
            get
            {
                return _overriddenCommand = _overriddenCommand ?? new Command(OnOverriddenCommand);
            }
            set
            {
                _overriddenCommand = value;
            }
        }


        public ICommand LoadHexFileCommand
        {
            get
            {
                return _loadHexFileCommand = _loadHexFileCommand ?? new Command(OnLoadHexFileCommand);
            }
            set
            {
                _loadHexFileCommand = value;
            }
        }


        public ICommand SaveHexFileCommand
        {
            get
            {
                return _saveHexFileCommand = _saveHexFileCommand ?? new Command(OnSaveHexFileCommand);
            }
            set
            {
                _saveHexFileCommand = value;
            }
        }
        #endregion Commands

        #region Methods

        #region Base Methods

        /// <summary>
        /// Resets the entire data set and user memory back to original state.
        /// </summary>
        public virtual void Reset()
        {
            // Rebuilds the display list and restores the default display mode, then clears the
            // overrides. Because IsDataPopulated is left as it is, a later SavedOverrides
            // assignment merges into the existing rows instead of rebuilding them.
            Intialize();
            _savedOverrides = new List<ProgramConfigurationOverrideModel>();
            WatchUpdate = false;
            // Re-reads every row from memory with watching off, so the reload is not sent back to
            // memory; watching is then turned back on no matter what it was before.
            UpdateData();
            WatchUpdate = true;
            UpdateFilter();
        }


        /// <summary>
        /// Initial configuration. If overridden ensure to call base method first.
        /// </summary>
        protected virtual void Intialize()
        {
            // Turns each LabParameterDisplay member into an IdValueText whose Id is the member's
            // integer value. Setting SelectedParameterDisplay to the first entry also refreshes
            // the filter.
            ParameterDisplay = DorsaTra.Common.Helpers.EnumItem<LabParameterDisplay>.ToList().Select(item =>
            {
                return new IdValueText
                {
                    Id = (int)item.EnumValue,
                    Text = item.Description,
                    Value = item.Value
                };
            }).ToList();

            //Set the default
            SelectedParameterDisplay = ParameterDisplay.First();
        }


        /// <summary>
        /// Data population using user memory.
        /// </summary>
        /// <param name="overrides">Overrides</param>
        protected virtual void PopulateData(IEnumerable<ProgramConfigurationOverrideModel> overrides)
        {
            // Captured so the finally block can restore the memory's original auto-update setting
            // even if building the rows throws.
            var wasGUIDAutoUpdateAllowed = UserMemory.GuidAutoUpdateAllowed;
            try
            {
                // Keeps the writes that apply saved overrides below from triggering the memory's
                // GUID auto-update while the list is built.
                UserMemory.GuidAutoUpdateAllowed = false;
                Parameters.Clear();
                // Keeps map entries flagged for lab use, except the serial number entry. For
                // example, an entry with GUI_Lab "y" is kept, and one named "_NVSERNUM" is
                // dropped.
                var lab_parameters =
                    UserMemory.Map.MemoryMapDefinitions.Entries.Where(
                        item => string.Compare(item.GUI_Lab, PARAMETER_VALUE_YES, StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(item.Parameter, PARAMETER_NVSERNUM, StringComparison.OrdinalIgnoreCase) != 0).ToList();
                // Each row takes its value from the saved override when that override has a
                // non-empty value, and from memory otherwise. Rows are added in ascending offset
                // order. Overrides are found by name through GetOverrideModel, which reads
                // SavedOverrides.
                Parameters.AddRange(lab_parameters.Select(item =>
                {
                    //Set the default value
                    string size;
                    //Get the override if any.
                    var mem_override = GetOverrideModel(item.Parameter);
                    // An override that exists but has an empty value falls back to the memory
                    // value. The row is still marked SavedOverridden, so that memory value is
                    // written back and its offset is flagged as overridden.
                    if (String.IsNullOrEmpty(mem_override?.AttributeValue))
                    {
                        GetUserMemoryParameterStringDecimalValue(item.ParameterType, item.Offset_Dec, out size);
                    }
                    else
                    {
                        size = mem_override.AttributeValue;
                    }

                    //Create the lab view model
                    var lab_view_model = new LabEditorParameterViewModel
                    {
                        Id = item.Id,
                        Parameter = item.Parameter, Offset_Dec = item.Offset_Dec,
                        Parameter_Description = item.Parameter_Description,
                        Parameter_Size = item.Parameter_Size,
                        ParameterType = GetParameterDataType(item.ParameterType),
                        Internal_Max_Value = item.Internal_Max_Value,
                        Internal_Min_Value = item.Internal_Min_Value,
                        Parameter_Default = size,
                        Units = item.Units,
                        Overridden = (mem_override == null) ? LabParameterOverrides.NotOverridden : LabParameterOverrides.SavedOverridden
                    };

                    //Mark if it has overrides
                    if (lab_view_model.Overridden == LabParameterOverrides.SavedOverridden)
                    {
                        // Writes the override value into memory and flags the offset. A value that
                        // does not parse for the row's type leaves the memory bytes unchanged but
                        // still flags the offset.
                        SetUserMemoryParameterValue(lab_view_model.ParameterType, lab_view_model.Offset_Dec, size);
                    }

                    //Subscribe for changes anyhow
                    lab_view_model.ParameterDefaultPropertyChanged += LabEditorParameterViewModel_ParameterDefaultPropertyChanged;
                    // The handler is attached to every row, overridden or not. It is what later
                    // turns user edits into memory writes.
                    return lab_view_model;
                }).OrderBy(item => item.Offset_Dec));

                // Copies the memory's serial into both the bindable property and the shared static
                // field.
                SerialNumberAsBase36 = UserMemory.SerialNumberAsBase36;
                msNumber = SerialNumberAsBase36;
                UpdateFilter();
                // Set before the first row is selected, so from here on a new override set is
                // merged into these rows instead of rebuilding them.
                IsDataPopulated = true;
                if (!FilteredParameters.IsEmpty)
                {
                    // Selects the first visible row, which also fills the help panel. When the
                    // filter hides every row, the previous selection is left as it is.
                    FilteredParameters.MoveCurrentToFirst();
                    SelectedParameter = (FilteredParameters.CurrentItem as LabEditorParameterViewModel);
                }
            }
            finally
            {
                // Restores the flag to its captured value, whether population succeeded or threw.
                UserMemory.GuidAutoUpdateAllowed = wasGUIDAutoUpdateAllowed;
            }

        }


        /// <summary>
        /// Populates data from configuration to view models
        /// </summary>
        protected virtual void UpdateData()
        {
            // Compares each row's text with the decimal text now read from memory and updates only
            // the rows that differ. Callers turn WatchUpdate off first, so these assignments are
            // not written back.
            foreach (var parameter in Parameters)
            {
                string size;
                GetUserMemoryParameterStringDecimalValue(parameter.ParameterType, parameter.Offset_Dec, out size);
                if (parameter.Parameter_Default == size)
                {
                    continue;
                }

                //Take the overriden value and then set it back
                var overridden = parameter.Overridden;
                parameter.Parameter_Default = size;
                parameter.Overridden = overridden;
            }

            if (UserMemory == null)
            {
                return;
            }

            // The serial is refreshed only when memory is set.
            SerialNumberAsBase36 = UserMemory.SerialNumberAsBase36;
        }


        /// <summary>
        /// update overridden data from configuration to view models
        /// </summary>
        protected virtual void UpdateOverridenData()
        {
            if (SavedOverrides == null)
            {
                return;
            }
            // Matches rows to overrides by name, ignoring case under the current culture. Rows
            // without a matching override are left untouched.
            var parameterForOverrides = Parameters.Where(p => SavedOverrides.Any(item => string.Equals(item.AttributeName, p.Parameter, StringComparison.CurrentCultureIgnoreCase))).ToList();
            foreach (var parameter in parameterForOverrides)
            {
                var mem_override = GetOverrideModel(parameter.Parameter);
                // Each matched row is marked SavedOverridden, its value is written into memory,
                // and the row shows the override text. WatchUpdate is not changed here, so if it
                // is on, the Parameter_Default assignment also goes through the change handler.
                parameter.Overridden = LabParameterOverrides.SavedOverridden;
                SetUserMemoryParameterValue(parameter.ParameterType, parameter.Offset_Dec, mem_override?.AttributeValue);
                parameter.Parameter_Default = mem_override?.AttributeValue;
            }

        }


        /// <summary>
        /// Returns override model based on parameter name
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>Program Configuration Override Model</returns>
        protected virtual ProgramConfigurationOverrideModel GetOverrideModel(string parameterName)
        {
            // Returns the first override whose name matches, ignoring case under the current
            // culture. When two overrides differ only in case, the first one in the sequence wins;
            // null means no override.
            return SavedOverrides.FirstOrDefault(item => string.Equals(item.AttributeName, parameterName, StringComparison.CurrentCultureIgnoreCase));
        }


        /// <summary>
        /// Set configuration default for target horsepower
        /// </summary>
        protected virtual void SetHorsePowerDefaults()
        {
        }


        /// <summary>
        /// Gets parameter string values basec on byte value
        /// </summary>
        /// <param name="parameterDecValue">Parameter value</param>
        /// <param name="decValue">Dec value out</param>
        /// <param name="hexValue">hex value out</param>
        /// <param name="ascValue">ascii value out</param>
        protected void GetParameterStringValues(byte parameterDecValue, out string decValue, out string hexValue, out string ascValue)
        {
            // Returns the byte as decimal, hex and ASCII text. The hex and ASCII forms come from
            // the shared converter helpers.
            decValue = parameterDecValue.ToString();
            hexValue = HEXConverter.ValueAsHex(parameterDecValue);
            ascValue = AsciiConverter.ValueAsAscii(parameterDecValue);
        }


        /// <summary>
        /// Gets parameter string values basec on int value
        /// </summary>
        /// <param name="parameterDecValue">Parameter value</param>
        /// <param name="decValue">Dec value out</param>
        /// <param name="hexValue">hex value out</param>
        /// <param name="ascValue">ascii value out</param>
        protected void GetParameterStringValues(int parameterDecValue, out string decValue, out string hexValue, out string ascValue)
        {
            // Same as the byte overload, but the converters receive the int value.
            decValue = parameterDecValue.ToString();
            hexValue = HEXConverter.ValueAsHex(parameterDecValue);
            ascValue = AsciiConverter.ValueAsAscii(parameterDecValue);
        }


        /// <summary>
        /// Gets parameter string values basec on long value
        /// </summary>
        /// <param name="parameterDecValue">Parameter value</param>
        /// <param name="decValue">Dec value out</param>
        /// <param name="hexValue">hex value out</param>
        /// <param name="ascValue">ascii value out</param>
        protected void GetParameterStringValues(long parameterDecValue, out string decValue, out string hexValue, out string ascValue)
        {
            decValue = parameterDecValue.ToString();
            hexValue = HEXConverter.ValueAsHex(parameterDecValue);
            // The ASCII form goes through Convert.ToInt32, which throws OverflowException for
            // values outside the Int32 range, such as 3000000000. The decimal and hex forms use
            // the full long value.
            ascValue = AsciiConverter.ValueAsAscii(Convert.ToInt32(parameterDecValue));
        }
        #region Help Methods

        /// <summary>
        /// Updates the help section by using user memory
        /// </summary>
        protected virtual void UpdateHelp()
        {
            // Clears the help fields when nothing is selected. The lookup then uses the row's
            // offset, so limits come from the memory map, not from the values copied into the row.
            if (SelectedParameter == null)
            {
                //Reset the help
                ResetHelp();
                return;
            }

            var currentMemoryMap = UserMemory.Map.ParameterAtOffset(SelectedParameter.Offset_Dec);
            if (currentMemoryMap == null)
            {
                //Reset the help
                ResetHelp();
                return;
            }

            // The "0" format string shows each limit as a whole number with no decimal places.
            Internal_Min_Value = currentMemoryMap.Internal_Min_Value.ToString("0");

            Internal_Max_Value = currentMemoryMap.Internal_Max_Value.ToString("0");

            External_Min_Value = currentMemoryMap.External_Min_Value.ToString("0");

            External_Max_Value = currentMemoryMap.External_Max_Value.ToString("0");

            Default_Value = currentMemoryMap.Parameter_Default;

            Units = currentMemoryMap.Units;

            // The size label is the enum description of the map entry's data type.
            Size = EnumUtils<MemoryDataType>.GetDescription(currentMemoryMap.ParameterType);
        }
        #endregion Help Methods
        #endregion Base Methods

        #region Actual Methods

        protected virtual void OnOverriddenCommand()
        {
            // Toggles the selected row. A non-overridden row becomes InMemoryOverridden, and a
            // row in either overridden state becomes NotOverridden. The memory's override flag for
            // that offset is then set to match.
            SelectedParameter.Overridden = SelectedParameter.Overridden == LabParameterOverrides.NotOverridden ? LabParameterOverrides.InMemoryOverridden : LabParameterOverrides.NotOverridden;
            UserMemory.Override(SelectedParameter.Offset_Dec, SelectedParameter.Overridden != LabParameterOverrides.NotOverridden);

            //Simply refreshing the filter, this will ensure we dont reset the overrides
            if (SelectedParameter.Overridden == LabParameterOverrides.NotOverridden)
            {
                // Refreshes the filter only when the override is cleared, because in the
                // overridden-only display mode that row must now disappear. Turning an override on
                // never hides a row, so no refresh is needed.
                UpdateFilter();
            }
        }


        /// <summary>
        /// Loads hex file.
        /// </summary>
        protected virtual void OnLoadHexFileCommand()
        {
            try
            {
                string[] filePaths;
                // A false result from the dialog means it was cancelled, and nothing is loaded.
                // Only the first returned path is used.
                if (!_interactivityService.OpenFileDialog(out filePaths, false, fileExtension: HEX_FILE_EXTENSION,
                    filter: HEX_FILE_FILTER, reportConsoleMessage: null))
                {
                    return;
                }
                bool wasEmptyFile;
                // An empty file only produces a warning and the rows are not refreshed. Otherwise
                // UpdateData re-reads every row from the newly loaded memory.
                UserMemory.LoadFromMotorolaHexFile(filePaths[0], out wasEmptyFile);
                if (wasEmptyFile)
                {
                    Logger.Warn(LogTypes.Module, Resources.LOGGING_MODULE_NAME,
                        Resources.LabEditorLoadingEmptyHexFile, string.Empty);
                }
                else
                {
                    Logger.Info(LogTypes.Module, Resources.LOGGING_MODULE_NAME,
                        Resources.LabEditorHexFileLoadedSuccessfully, string.Empty);
                    // WatchUpdate is off while UpdateData runs, so the reloaded values are not
                    // treated as user edits; its previous value is then restored. While watching,
                    // the subscribers are told once, so they rebuild from the loaded memory.
                    var wasWatching = WatchUpdate;
                    WatchUpdate = false;
                    UpdateData();
                    if (wasWatching && OnUserMemoryUpdating != null)
                    {
                        UserMemory.GuidAutoUpdateAllowed = false;
                        InvokeOnUserMemoryUpdating(new UserMemoryUpdatingEventArgs());
                        UserMemory.GuidAutoUpdateAllowed = true;
                        UpdateData();
                    }
                    WatchUpdate = wasWatching;

                }

            }
            catch (Exception e)
            {
                // Any failure in the dialog or the load is logged and swallowed, so the command
                // never throws to the view.
                Logger.Error(LogTypes.Module, Resources.LOGGING_MODULE_NAME,
                    Resources.LabEditorHexFileLoadingError, e, string.Empty);
            }
        }


        /// <summary>
        /// Saves hex file.
        /// </summary>
        protected virtual void OnSaveHexFileCommand()
        {
            try
            {
                // The dialog returns a stream, and null means the user cancelled. The using block
                // disposes the stream after the memory image is written, even if writing throws.
                var fileStream = _interactivityService.SaveFileDialog(fileExtension: HEX_FILE_EXTENSION, filter: HEX_FILE_FILTER, reportConsoleMessage: null);
                if (fileStream == null)
                {
                    return;
                }

                using (var writer = fileStream)
                {
                    //Save the hex into the stream.
                    UserMemory.SaveToMotorolaHexFile(writer);
                }

                // Logged only after the stream has been written and disposed without an exception.
                Logger.Info(LogTypes.Module, Resources.LOGGING_MODULE_NAME,
                    Resources.LabEditorHexFileSaved, string.Empty);
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown.
                Logger.Error(LogTypes.Module, Resources.LOGGING_MODULE_NAME,
                    Resources.LabEditorHexFileSavingError, e, string.Empty);
            }
        }


        /// <summary>
        /// Raises the event update user memory
        /// </summary>
        protected virtual void RaiseUserMemoryChange(LabEditorParameterViewModel paramterViewModel)
        {
            // Writes the edited value into memory first, then offers it to the
            // OnUserMemoryUpdating subscribers. If a subscriber cancels, every row is reloaded
            // from memory. Any exception is logged and replaced by a LabEditorException; the
            // original is only logged. The finally block always leaves GUID auto-update enabled,
            // whatever it was before.
            try
            {
                // The args carry the row's Parameter_Size as the data type and its current text as
                // the new value. Cancel starts false, so handlers must set it to reject the
                // change.
                var args = new UserMemoryUpdatingEventArgs
                {
                    Cancel = false,
                    DataType = paramterViewModel.Parameter_Size,
                    Offset = paramterViewModel.Offset_Dec,
                    NewValue = paramterViewModel.Parameter_Default
                };
                //Set it explicitly for few invalid values (BAIC/FORBID bytes) as their internal max will be same to External
                SetUserMemoryParameterValue(paramterViewModel.ParameterType, paramterViewModel.Offset_Dec, paramterViewModel.Parameter_Default);
                // With no subscribers the method stops after the memory write, and the finally
                // block still enables GUID auto-update.
                if (OnUserMemoryUpdating == null)
                {
                    return;
                }

                // Keeps the memory's GUID auto-update from firing while subscribers react to the
                // change.
                UserMemory.GuidAutoUpdateAllowed = false;

                //Fire the event of update user memory
                InvokeOnUserMemoryUpdating(args);

                // When no subscriber sets Cancel, the written value stands.
                if (!args.Cancel)
                {
                    return;
                }

                //revert values backs
                WatchUpdate = false;
                UpdateData();
                WatchUpdate = true;
                return;
            }
            catch (Exception exception)
            {
                Logger.Error(LogTypes.Toolbox, Resources.LOGGING_MODULE_NAME,
                    Resources.LabEditor_InValidCombination_ValidationMessage, exception, string.Empty);
                // The exception thrown here reaches whatever assigned Parameter_Default, because
                // the change handler calls this method directly.
                throw new LabEditorException(Resources.LabEditor_InValidCombination_ValidationMessage);
            }
            finally
            {
                UserMemory.GuidAutoUpdateAllowed = true;
            }
        }


        /// <summary>
        /// Invokes the user memory updating event
        /// </summary>
        /// <param name="args">Event Args</param>
        protected virtual void InvokeOnUserMemoryUpdating(UserMemoryUpdatingEventArgs args)
        {
            // Kept virtual so a derived class can change how, or whether, subscribers are
            // notified.
            OnUserMemoryUpdating?.Invoke(args);
        }
        #endregion Actual Methods

        #region Private Methods

        /// <summary>
        /// Filters the parameters by using the parameter name
        /// </summary>
        private bool FilterParameters(object item)
        {
            // Anything other than a parameter row is hidden.
            var parameter = item as LabEditorParameterViewModel;
            if (parameter == null)
            {
                return false;
            }

            // A row stays visible when its name contains the trimmed search text, ignoring case,
            // and, unless the display Id is 0, it is overridden in either way. For example, the
            // search " Speed " matches "_maxSpeed".
            return (string.IsNullOrWhiteSpace(SearchContent) || parameter.Parameter.ToLower().Contains(SearchContent.ToLower().Trim()))
                && (SelectedParameterDisplay.Id == 0 || parameter.Overridden != LabParameterOverrides.NotOverridden);
        }


        /// <summary>
        /// Updates list filter
        /// </summary>
        private void UpdateFilter()
        {
            try
            {
                // The null-conditional covers a call made before the view exists.
                // ICollectionView.Refresh can throw, for instance during an edit transaction, and
                // the exception is swallowed so the setters never fail.
                FilteredParameters?.Refresh();
            }
            catch (Exception)
            {
                //Trap it silently, incase the refresh doesn't work.
            }
        }


        /// <summary>
        /// Gets the value from user memory
        /// </summary>
        /// <param name="parameterType">Data type</param>
        /// <param name="parameterOffset">Parameter offset</param>
        /// <param name="decValue">Decimal value out</param>
        private void GetUserMemoryParameterStringDecimalValue(MemoryDataType parameterType, short parameterOffset, out string decValue)
        {
            // Reads the value at the offset with the accessor for the declared type and returns it
            // as decimal text. Types other than WORD and LONG_WORD are read as a single byte.
            switch (parameterType)
            {
                case MemoryDataType.WORD:
                    var user_word = UserMemory.GetWordValueAt(parameterOffset);
                    decValue = user_word.ToString();
                    break;

                case MemoryDataType.LONG_WORD:
                    var user_longword = UserMemory.GetLongWordValueAt(parameterOffset);
                    decValue = user_longword.ToString();
                    break;

                case MemoryDataType.BYTE:
                default:
                    var user_byte = UserMemory.GetByteValueAt(parameterOffset);
                    decValue = user_byte.ToString();
                    break;
            }
        }


        /// <summary>
        /// Sets the user memory value
        /// </summary>
        /// <param name="parameterType">Data type</param>
        /// <param name="parameterOffset">Parameter offset</param>
        /// <param name="value">value</param>
        private void SetUserMemoryParameterValue(MemoryDataType parameterType, short parameterOffset, string value)
        {
            // Parses the text with the range of the target type and writes it only if parsing
            // succeeds. For a BYTE, "255" is written, while "300" or null leaves memory unchanged.
            switch (parameterType)
            {
                case MemoryDataType.WORD:
                    int newWordValue;
                    // WORD values are parsed as Int32, so any value up to 2147483647 reaches
                    // UpdateWordValueAt.
                    if (Int32.TryParse(value, out newWordValue))
                    {
                        UserMemory.UpdateWordValueAt(parameterOffset, newWordValue);
                    }
                    break;

                case MemoryDataType.LONG_WORD:
                    long newLongWordValue;
                    if (Int64.TryParse(value, out newLongWordValue))
                    {
                        UserMemory.UpdateLongWordValueAt(parameterOffset, newLongWordValue);
                    }
                    break;

                case MemoryDataType.BYTE:
                default:
                    byte newByteValue;
                    if (byte.TryParse(value, out newByteValue))
                    {
                        UserMemory.UpdateByteValueAt(parameterOffset, newByteValue);
                    }
                    break;
            }
            // Runs whether or not parsing succeeded, so every call flags the offset as overridden
            // in memory.
            UserMemory.Override(parameterOffset, true);
        }


        /// <summary>
        /// Resets help for the management of UI
        /// </summary>
        private void ResetHelp()
        {
            // All four limits show the placeholder, while the default and the size are blanked.
            Internal_Max_Value = External_Min_Value = External_Max_Value = Internal_Min_Value = DEFAULT_VALUE;
            Default_Value = string.Empty;
            Size = string.Empty;
        }


        /// <summary>
        /// Gets the lab parameter data type
        /// </summary>
        /// <param name="parameterType">memory parameter Type</param>
        /// <returns>Lab Parameter Types</returns>
        private MemoryDataType GetParameterDataType(MemoryDataType parameterType)
        {
            // Keeps WORD and LONG_WORD and maps every other type to BYTE. This matches the
            // fallback used by the memory read and write helpers, so a row's type always picks the
            // same accessor in both directions.
            switch (parameterType)
            {
                case MemoryDataType.WORD:
                    return MemoryDataType.WORD;

                case MemoryDataType.LONG_WORD:
                    return MemoryDataType.LONG_WORD;

                case MemoryDataType.BYTE:
                default:
                    return MemoryDataType.BYTE;
            }
        }


        /// <summary>
        /// Updates view model whenever a property changes
        /// </summary>
        private void LabEditorParameterViewModel_ParameterDefaultPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores changes while bulk updates have WatchUpdate turned off.
            if (!WatchUpdate)
            {
                return;
            }

            // Only changes to the row's value count. Other property changes on the row never touch
            // memory.
            if (e.PropertyName != nameof(LabEditorParameterViewModel.Parameter_Default))
            {
                return;
            }
            var parameterViewModel = sender as LabEditorParameterViewModel;
            if (parameterViewModel == null)
            {
                return;
            }

            // A value that does not parse, or falls outside the row's internal minimum and
            // maximum, is left in the row and never reaches memory or subscribers.
            if (!LabEditorParameterHelper.TryParseDec(parameterViewModel.Parameter_Default,
                 parameterViewModel.Internal_Min_Value,
                 parameterViewModel.Internal_Max_Value, out var val))
            {
                return;
            }

            // Exceptions from this call, including LabEditorException, propagate to the code that
            // assigned Parameter_Default.
            RaiseUserMemoryChange(parameterViewModel);
        }
        #endregion Private Methods
        #endregion Methods
    }
}
