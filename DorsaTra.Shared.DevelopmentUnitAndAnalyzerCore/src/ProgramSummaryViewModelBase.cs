/*
 * Base for the program summary screen that turns the shared model's configuration into the
 * operating mode, voltage and horsepower text shown to the user. Each display value is looked up
 * in MetadataConfigurations by a case-insensitive match on Value, and the entry's Text is shown.
 * The constructor subscribes to the model's DataReadedEvent, so every data read runs ReadData
 * automatically. MetadataConfigurations must be set before that event fires or before
 * LoadDefaultValues or UpdateDataFromSharedModel is called.
 */
using System;
using DorsaTra.Shared.MVVM.ViewModels;
using System.Linq;

using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
// Custom namespaces
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Common;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore
{
    public class ProgramSummaryViewModelBase : ViewModelBase        
    {
        private IApplicationSettingsServiceBase applicationSettingsService;
       
        private IMotorProgramService motorProgramService;
      
        protected DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel;
      
        private bool _isPowerOn;
        protected string _RegulationMode;
        private string _Serial;
        private string _OperatingMode;
        private string _Volts;
        private string _HorsePower;

        public ProgramSummaryViewModelBase(IApplicationSettingsServiceBase applicationSettingsService, IMotorProgramService motorProgramService, DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
        {
            this.applicationSettingsService = applicationSettingsService;
            this.motorProgramService = motorProgramService;
            this.developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            // Subscribes to the model passed in; replacing DevelopmentUnitAndAnalyzerSharedModel
            // later does not move this subscription.
            developmentUnitAndAnalyzerSharedModel.DataReadedEvent += _developmentUnitAndAnalyzerSharedModel_DataReadedEvent      ;
        }

        /// <summary>
        /// Gets the server for application settings and language settings.
        /// This property is set by the derived classes.
        /// </summary>
        public IApplicationSettingsServiceBase ApplicationSettingsService
        {
            get
            {
                return applicationSettingsService;
            }
            set
            {
                applicationSettingsService = value;
            }
        }
        /// <summary>
        /// Gets the service for motor program metadata information.
        /// This property is set by the derived classes.
        /// </summary>
        public IMotorProgramService MotorProgramService
        {
            get
            {
                return motorProgramService;
            }
            set
            {
                motorProgramService = value;
            }
        }
        /// <summary>
        /// Gets/sets the model shared by the development unit or analyzer views.
        /// </summary>
        public virtual DevelopmentUnitAndAnalyzerSharedModelBase DevelopmentUnitAndAnalyzerSharedModel
        {
            get
            {
                return developmentUnitAndAnalyzerSharedModel;
            }
            set
            {
                developmentUnitAndAnalyzerSharedModel = value;
            }
        }

        public virtual bool IsPowerOn
        {
            get
            {
                return _isPowerOn;
            }
            set
            {
                SetProperty<bool>(ref _isPowerOn, value, "IsPowerOn");
            }
        }

        public virtual string RegulationMode
        {
            get
            {
                return _RegulationMode;
            }
            set
            {
                SetProperty<string>(ref _RegulationMode, value, "RegulationMode");
            }
        }

        public string Serial
        {
            get
            {
                return _Serial;
            }
            set
            {
                SetProperty<string>(ref _Serial, value, "Serial");
            }
        }
        public string OperatingMode
        {
            get
            {
                return _OperatingMode;
            }
            set
            {
                SetProperty<string>(ref _OperatingMode, value, "OperatingMode");
            }
        }
        public string Volts
        {
            get
            {
                return _Volts;
            }
            set
            {
                SetProperty<string>(ref _Volts, value, "Volts");
            }
        }

        public string HorsePower
        {
            get
            {
                return _HorsePower;
            }
            set
            {
                SetProperty<string>(ref _HorsePower, value, "HorsePower");
            }
        }

        public virtual MetadataConfiguration MetadataConfigurations { get; set; }
        /// <summary>
        /// Loads the code block object with the analyzer or development unit's default values.
        /// </summary>
        public virtual ProgramConfigurationModel LoadDefaultValues()
        {
            // Without metadata the display is left untouched and null is returned.
            if (this.MetadataConfigurations == null)
                return null;

            // Takes the first mode, voltage and horsepower entries marked Selected as the
            // defaults.
            this.SetOperatingMode(this.MetadataConfigurations.Modes.Where(mode => mode.Selected == true).FirstOrDefault().Value);

            this.Volts = this.MetadataConfigurations.Voltages.Where(volt => volt.Selected == true).FirstOrDefault().Text;
            this.HorsePower = ((IdValueText)this.MetadataConfigurations.Horsepowers.Where(horsepower => horsepower.Selected == true).FirstOrDefault()).Text;
            // Returns null on both paths; only the display properties are changed.
            return null;
        }
        public virtual ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            return null;
        }
        public virtual void UpdateDataFromSharedModel()
        {
            // Reads through the virtual property, so an override of
            // DevelopmentUnitAndAnalyzerSharedModel is honoured here. For example, a configured
            // Voltage of "120" matches an entry whose Value is "120" in any case, and Volts
            // becomes that entry's Text.
            this.SetOperatingMode(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.OpMode.ToString());
            this.Volts = this.MetadataConfigurations.Voltages.Where(volt =>(volt.Value.ToLower() == DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Voltage.ToLower())).FirstOrDefault().Text;
            // When no entry matches, First throws InvalidOperationException, whereas the
            // FirstOrDefault lookups above end in a NullReferenceException when .Text is read.
            this.HorsePower = ((IdValueText)this.MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower()).First()).Text;
        }

        private void _developmentUnitAndAnalyzerSharedModel_DataReadedEvent(object sender, EventArgs e)
        {
            this.ReadData();
        }

        /// <summary>
        /// Does the same mapping as UpdateDataFromSharedModel but reads the field rather than the
        /// virtual property, so it always uses the model the view model was constructed with or
        /// last assigned.
        /// </summary>
        public virtual void ReadData()
        {
            this.SetOperatingMode(developmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.OpMode.ToString());
            this.Volts = this.MetadataConfigurations.Voltages.Where(volt => (volt.Value.ToLower() == developmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Voltage.ToLower())).FirstOrDefault().Text;
            this.HorsePower = ((IdValueText)this.MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == developmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower()).First()).Text;
        }
        public virtual void SetOperatingMode(string operatingMode)
        {
            // A PULL_CONTROL mode in any letter case is shown as "DISCRETE", and any other value
            // passes through unchanged; a null operatingMode throws at ToLower.
            this.OperatingMode = (operatingMode.ToLower() == DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.OperatingMode.PULL_CONTROL.ToString().ToLower()) ? "DISCRETE" : operatingMode;
        }
    }
}
