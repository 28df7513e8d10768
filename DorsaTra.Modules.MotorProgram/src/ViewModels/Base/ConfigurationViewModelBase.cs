/*
 * Holds the shared selection state for a motor program configuration form: voltage, horsepower,
 * rotation direction, operating mode and regulation mode are chosen from metadata lists and
 * written straight into the wrapped ProgramConfigurationModel. Data flows both ways. BindModel
 * matches model values to metadata entries and assigns the Selected properties, and
 * SyncUserMemory, UpdateByUserMemory, ReBindModel and SetSelectedItemsFromModel all go through it.
 * The setters of those Selected properties push the chosen ids back into Model.
 * MetadataConfigurations must be assigned before any binding or default selection, since every
 * lookup reads it. OnSave rebuilds the model's override list from memory map entries flagged as
 * overridable, reading each value from user memory.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;

namespace DorsaTra.Modules.MotorProgram.ViewModels.Base
{
    /// <summary>
    /// Implements IOrder with a fixed index of -1 and IExpandable through SetExpanderValue and
    /// IsExpanded; derived forms override the virtual members.
    /// </summary>
    public class ConfigurationViewModelBase : ViewModelBase, IOrder, IDataForm, IExpandable
    {
        #region privates
        protected MetadataConfiguration _metadataConfiguration;
        protected ProgramConfigurationModel _model;
        protected bool _isEditMode;
        /// <summary>
        /// Starts true in the constructor; in this class only SetExpanderValue can set it back to
        /// false.
        /// </summary>
        protected bool _isExpanded;

        IdValueText _selectedVoltage;
        protected HorsepowerRange _selectedHorsepower;
        protected IdValueText _selectedDirectionOfRotation;
        /// <summary>
        /// Mirrors the Value text of the selected direction; the direction setter writes this field
        /// directly, so the two setters don't call each other in a loop.
        /// </summary>
        protected string _selectedDirectionOfRotationValue;
        protected IdValueText _selectedMode;
        protected IdValueText _selectedRegulationMode;

        private ICommand _save;
        private ICommand _writeToMotor;
        
        #endregion

        #region Constructor 
        /// <summary>
        /// MetadataConfigurations is not set here; it has to be assigned before BindModel or
        /// SetDefaultItemsFromMetadata run, or their lookups fail.
        /// </summary>
        public ConfigurationViewModelBase(ProgramConfigurationModel configurationModel, bool isEditMode = false)
        {
            _isEditMode = isEditMode;
            _model = configurationModel;
            _isExpanded = true;
        }

        /// <summary>
        /// The form MotorProgramModuleBase creates by reflection, for the families whose
        /// configuration view model is this class; they have no configuration logic of their own.
        /// </summary>
        public ConfigurationViewModelBase(ProgramConfigurationModel configurationModel, IConfigurationBusinessLogic configurationBusinessLogic, bool isEditMode, bool loadFromModel)
            : this(configurationModel, isEditMode)
        {
        }

        #endregion

        #region functions

        /// <summary>
        /// Unlike the IsExpanded setter, which ignores false, this can collapse the expander; it
        /// always reports true.
        /// </summary>
        public virtual bool SetExpanderValue(bool value)
        {
            _isExpanded = value;
            OnPropertyChanged("IsExpanded");
            return true;
        }

        /// <summary>
        /// Read user memory after read operation from base will be update
        /// </summary>
        public virtual UserMemory SyncUserMemory(UserMemory userMemory)
        {
            // A null memory leaves Model untouched and returns null.
            if (userMemory == null)
                return null;

            // After the memory is swapped, rebinding makes the direction selection follow the new
            // memory, since BindModel reads direction from UserMemory; passing Model itself skips
            // the VEE copy.
            Model.UserMemory = userMemory;
            BindModel(Model,false);

            return Model.UserMemory;
        }

        /// <summary>
        /// Update properties of configuration in VM after read Options (important: base Method should comes first)
        /// </summary>
        /// <param name="args"></param>
        public virtual void UpdateByUserMemory(UserMemoryUpdatingEventArgs args)
        {
            // One-step binding
            var model = Activator.CreateInstance(Model.GetType(), Model.UserMemory);

            // according NC: Motor memory is considered as a single point of truth in case of read mem action - always rebind model - even read process failed
            UpdateModel(model as ProgramConfigurationModel);

            // Hard binding
            BindModel(Model,false);

            //set handled by user memory events - never pass down
            args.Cancel = true;
        }

        /// <summary>
        /// Copies rotation direction, horsepower, operating mode and voltage from the given model
        /// </summary>
        protected virtual void UpdateModel(ProgramConfigurationModel model)
        {
            // Only these four values are copied; RegMode, overrides and user memory of the given
            // model are not taken over.
            Model.DirectionOfRotation   = model.DirectionOfRotation;
            Model.HP                    = model.HP;
            Model.OpMode                = model.OpMode;
            Model.Voltage               = model.Voltage;
        }

        /// <summary>
        /// Binds the current model of configuration again
        /// </summary>
        public virtual void ReBindModel()
        {
            // if file dosn't load all the parameter, model should take UM as point of truth  
            BindModel(Model);
        }

        /// <summary>
        /// Instance must be a new Model if file was corrupted
        /// </summary>
        /// <param name="model"></param>
        /// <param name="resetUserMemoryGuid">it's only false in read-process during read only</param>
        public virtual void BindModel(ProgramConfigurationModel model, bool resetUserMemoryGuid=true)
        {
            // memory correction in the event of a corrupted binding from binding must be fixed, requires an binding with correct memory structure

            // Workaround to get in case the programming file contained wrongly brought VEE EEPROM
            if (Model != model)
            {
                // Runs only when a different model instance is passed: its VEE contents are copied
                // into the current Model's user memory together with their length, before the
                // selections below write into Model.
                var emptyArray = model.UserMemory.VEE.ToArray();
                Model.UserMemory.UpdateVEE(emptyArray, (short)emptyArray.Length);
            }

            // DirectionOfRotation
            var directionOfRotationElements =
                MetadataConfigurations.DirectionOfRotations.Where(
                    element =>
                        string.Equals(element.Value, model.UserMemory.RotationDirection.ToString(),
                            StringComparison.CurrentCultureIgnoreCase));
            // Direction is matched against the memory's RotationDirection, not
            // model.DirectionOfRotation, by comparing the enum text with each metadata Value while
            // ignoring case; with no match the previous selection stays, and the same holds for
            // the three lookups below.
            if (directionOfRotationElements.Any())
            {
                SelectedDirectionOfRotation = directionOfRotationElements.First(
                    element =>
                        string.Equals(element.Value, model.UserMemory.RotationDirection.ToString(),
                            StringComparison.CurrentCultureIgnoreCase));
            }

            // Horsepower
            var horsepowers =
                MetadataConfigurations.Horsepowers.Where(
                    element => string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            // HP is matched by its enum name, but the setter stores the entry's Id cast to
            // HorsePower, so a metadata entry's Id and Value must name the same member.
            if (horsepowers.Any())
            {
                SelectedHorsepower =
                    horsepowers.First(element => string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            // Voltages
            var voltages = MetadataConfigurations.Voltages.Where(
              element => string.Equals(element.Value, model.Voltage, StringComparison.CurrentCultureIgnoreCase));
            // Voltage is already a string and is compared as is, still ignoring case.
            if (voltages.Any())
            {
                SelectedVoltage = voltages.First(element => string.Equals(element.Value, model.Voltage, StringComparison.CurrentCultureIgnoreCase));
            }

            // Operating Mode
            var modes = MetadataConfigurations.Modes.Where(
              element => string.Equals(element.Value, model.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            // The setters write into Model, not into the given model, so binding a different model
            // copies every matched value into the current Model.
            if (modes.Any())
            {
                SelectedMode = modes.First(element => string.Equals(element.Value, model.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Run by the Save command. Clearing first keeps repeated saves from duplicating entries;
        /// if any link of the memory map chain is null, the method returns with the list left
        /// empty.
        /// </summary>
        public virtual void OnSave()
        {
            // overrides can be cleared, all overridable parameter (overridden files in INI files are paremeters with entry "O"),
            // The model is fed with all parameters from the boundary(via the identifier P_Name_1 in INI file).
          
            Model.Overrides?.Clear(); // remove any existing memory entries with override = true (from ini file), but let the ones who where override in profile settings to the ini file,
                                      // added here from current profile settings, because there are also overridable profile parameters which are not overridden from ini file

            var overridenParams = Model.UserMemory?.Map?.MemoryMapDefinitions?.Entries?.Where(item => item.Override);
            if (overridenParams == null)
                return;

            foreach (var entry in overridenParams)
            {
                // Each flagged entry becomes its parameter name plus the value read from user
                // memory at the entry's decimal offset, in map order.
                Model?.Overrides?.Add(new ProgramConfigurationOverrideModel
                {
                    AttributeName = entry.Parameter,
                    AttributeValue = Model.UserMemory?.GetValueAt(entry.Offset_Dec)
                });
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Each list must flag one entry as Selected; First throws when none is, and any failure is
        /// rethrown as CorruptedMetadataException with the original as inner exception. Selections
        /// assigned before the failing one stay applied.
        /// </summary>
        protected virtual void SetDefaultItemsFromMetadata()
        {
            try
            {
                // DirectionOfRotation
                SelectedDirectionOfRotation = MetadataConfigurations.DirectionOfRotations.First(
                      element =>
                          (element.Selected));

                // Horsepower
                SelectedHorsepower =
                    MetadataConfigurations.Horsepowers.First(
                          element => (element.Selected));

                // Operating Mode
                SelectedMode = MetadataConfigurations.Modes.First(
                      element => (element.Selected));

                // Voltages
                SelectedVoltage = MetadataConfigurations.Voltages.First(
                      element => (element.Selected));
            }
            catch (Exception e)
            {
                throw new CorruptedMetadataException("Corrupted metadata", e);
            }
        }

        /// <summary>
        /// Any binding failure, for example a model loaded from a file with a null UserMemory,
        /// surfaces as CorruptedFileException with the original as inner exception.
        /// </summary>
        protected void SetSelectedItemsFromModel(ProgramConfigurationModel model, bool restUserMemoryGuid = true)
        {
            try
            {
                BindModel(model, restUserMemoryGuid);
            }
            catch (Exception e)
            {
                throw new CorruptedFileException("Corrupted file", e);
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Plain property without change notification; all selectable lists are read from it.
        /// </summary>
        public MetadataConfiguration MetadataConfigurations
        {
            get { return _metadataConfiguration; }
            set
            {
                _metadataConfiguration = value;
            }
        }
        public string OffSlewHeader
        {
            get { return "Off Slew (sec)"; }
        }
        public string OnSlewHeader
        {
            get { return "On Slew (sec)"; }
        }
        public string OffDelayHeader
        {
            get { return "Off Delay (sec)"; }
        }
        public string OnDelayHeader
        {
            get { return "On Delay (sec)"; }
        }
        public string OnSlewRateHeader
        {
            get { return "On Slew Rate (sec)"; }
        }
        public string OffSlewRateHeader
        {
            get { return "Off Slew Rate (sec)"; }
        }
        public string RotationDirectionHeader
        {
            get { return "Direction of Rotation"; }
        }
        /// <summary>
        /// Assigning a new model does not rebind the selections; call BindModel or ReBindModel
        /// afterwards.
        /// </summary>
        public virtual ProgramConfigurationModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
            }
        }

        public virtual bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                SetProperty(ref _isEditMode, value);
            }
        }

        /// <summary>
        /// False is ignored, so a bound view can expand the form but not collapse it; collapsing
        /// goes through SetExpanderValue.
        /// </summary>
        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (!value)
                    return;

                SetProperty(ref _isExpanded, value);
            }
        }

        public virtual float OrderIndex
        {
            get { return -1; }
        }
        public virtual IdValueText SelectedVoltage
        {
            get { return _selectedVoltage; }
            set
            {
                // Each selection setter first raises change notification, then writes the chosen
                // item into Model, so Model holds the last selection.
                SetProperty(ref _selectedVoltage, value);

                Model.Voltage = _selectedVoltage.Value;
            }
        }

        public virtual HorsepowerRange SelectedHorsepower
        {
            get { return _selectedHorsepower; }
            set
            {
                SetProperty(ref _selectedHorsepower, value);

                // HP is taken from the range's Id, not its Value text.
                Model.HP = (HorsePower)_selectedHorsepower.Id;
            }
        }

        public virtual IdValueText SelectedDirectionOfRotation
        {
            get { return _selectedDirectionOfRotation; }
            set
            {
                SetProperty(ref _selectedDirectionOfRotation, value);

                // A null direction, such as the result of an unmatched value text, keeps the
                // model's previous direction but clears the value text below.
                if (_selectedDirectionOfRotation != null)
                    Model.DirectionOfRotation = (RotationDirection)_selectedDirectionOfRotation.Id;

                // If selected by the user then refresh also the value below.
                _selectedDirectionOfRotationValue = SelectedDirectionOfRotation?.Value;
                // Raising the change by hand updates views bound to the text without running its
                // setter, which would look the direction up again.
                OnPropertyChanged(() => SelectedDirectionOfRotationValue);

            }
        }

        public virtual string SelectedDirectionOfRotationValue
        {
            get { return _selectedDirectionOfRotationValue; }
            set
            {
                // Null or empty text is ignored, so clearing the text box does not reset the
                // selection.
                if (string.IsNullOrEmpty(value))
                    return;
                
                SetProperty(ref _selectedDirectionOfRotationValue, value);

                // The lookup ignores case; with no match FirstOrDefault gives null, which the
                // direction setter handles.
                SelectedDirectionOfRotation = MetadataConfigurations.DirectionOfRotations.FirstOrDefault(
                          element => string.Equals(element.Value, _selectedDirectionOfRotationValue, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        public virtual  IdValueText SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                SetProperty(ref _selectedMode, value);

                Model.OpMode = (OperatingMode)_selectedMode.Id;
            }
        }

        public virtual IdValueText SelectedRegulationMode
        {
            get { return _selectedRegulationMode; }
            set
            {
                SetProperty(ref _selectedRegulationMode, value);

                // In this class regulation mode is set neither by BindModel nor by
                // SetSelectedItemsFromModel's defaults; it changes only through this setter.
                Model.RegMode = (RegulationMode)_selectedRegulationMode.Id;
            }
        }

        public ICommand Save
        {
            // Created on first access and always executable.
            get { return _save ?? (_save = new Command(OnSave, () => true)); }
        }

        public ICommand WriteToMotor
        {
            get { return _writeToMotor ?? (_writeToMotor = new Command(() => { }, () => true)); }
        }
        #endregion
    }
}
