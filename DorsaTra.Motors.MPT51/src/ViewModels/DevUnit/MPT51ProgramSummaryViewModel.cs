/*
 * Fills the program summary for this motor family by reading a stored program and turning its
 * coded operating mode, voltage, horsepower and regulation mode into display text, plus a
 * full-demand value with units. LoadProgramInformation loads the program from its application
 * file, sets the displayed values and stores the configuration on the shared model.
 * UpdateDataFromSharedModel and ReadData later read that stored configuration back to refresh
 * regulation mode and full demand. LoadDefaultValues shows defaults from the metadata
 * configuration and clears the shared configuration, so the two refresh methods need a program to
 * have been loaded since.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Motors.MPT51.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using System.IO;
using System.Linq;
using MetadataConfigurationModel = DorsaTra.Motors.MPT51.Infrastructure.Models.MPT51MetadataConfiguration;
using RegulationModeType = DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.RegulationMode;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{



   public class MPT51ProgramSummaryViewModel : ProgramSummaryViewModelBase
   {
      #region Fields
      private string _FullDemand;
      #endregion

      #region Constructor
      /// <summary>
      /// Reads the metadata configuration once and casts it to this motor family's type; the
      /// voltage and horsepower lookups below all depend on it.
      /// </summary>
      public MPT51ProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic, IApplicationSettingsServiceBase applicationSettingsService, IMotorProgramService motorProgramService, DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
         : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
      {
         MetadataConfigurations = (MetadataConfigurationModel)configurationBusinessLogic.GetMetadataConfiguration();
      }
      #endregion

      #region Public Properties

      public string FullDemand
      {
         get { return _FullDemand; }
         set { SetProperty<string>(ref _FullDemand, value); }
      }

      /// <summary>
      /// Returns the shared model as an instance of <see cref="DevelopmentUnitAndAnalyzerSharedModel"/> if the parent
      /// development unit & analyzer core shared model is set to <see cref="DevelopmentUnitAndAnalyzerSharedModel"/>
      /// </summary>
      public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel
      {
         // Yields null when the base shared model is of another type, so the members below that
         // dereference it expect this subtype.
         get { return developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel; }
      }
      #endregion


      #region Public Methods

      public override ProgramConfigurationModel LoadDefaultValues()
      {
         base.LoadDefaultValues();
         // Finds the first horsepower entry flagged Selected, then the first entry with the same
         // Value, and shows that entry's Max as plain text without units.
         FullDemand = MetadataConfigurations.Horsepowers.Where(hp => hp.Value == MetadataConfigurations.Horsepowers.Where(horsepower => horsepower.Selected).FirstOrDefault().Value).First().Max.ToString();
         // No program is loaded, so the configuration model is cleared
         DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = null;
         RegulationMode = "TORQUE";

         // If using default metadata configurations, we haven't loaded a program yet
         // so we return null
         return null;
      }

      public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
      {
         // For example, applicationName Fan gives ApplicationPath combined with Fan, with the
         // .MELVAVEL_Application extension appended.
         var applicationFilePath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
         MPT51ConfigurationModel configurationModel;
         ApplicationDataModel applicationData;
         // load the configuration model stored in the program in the applicationName.MELVAVEL_Application file
         MotorProgramService.GetProgramWithApplicationData<ApplicationDataModel, MPT51ConfigurationModel>(applicationFilePath, programName, out applicationData, out configurationModel);
         // Called before any value is read from the configuration for display.
         configurationModel.InitializeUserMemory();
         // convert coded values to human readable values
         SetOperatingMode(configurationModel.OpMode.ToString());
         // Voltage matches on Value and shows Text; horsepower matches case-insensitively on the
         // coded HP name and needs a matching entry, since First throws when none exists.
         Volts = MetadataConfigurations.Voltages.FirstOrDefault(volt => volt.Value == configurationModel.Voltage).Text;
         HorsePower = MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower()).First().Text;
         SetRegulationMode(configurationModel.RegMode.ToString());
         SetFullDemand(configurationModel);
         // Stored last so the refresh methods and other users of the shared model see the fully
         // loaded configuration.
         DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;


         return configurationModel;
      }

      public override void UpdateDataFromSharedModel()
      {
         base.UpdateDataFromSharedModel();
         SetRegulationMode(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.RegMode.ToString());
         SetFullDemand(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel);
      }

      public override void ReadData()
      {
         base.ReadData();
         SetRegulationMode(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.RegMode.ToString());
         SetFullDemand(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel);
      }

      /// <summary>
      /// Converts the regulation mode string to a human readable value and assigns it to regulation mode
      /// </summary>
      /// <param name="regulationMode">String value of the regulation mode</param>
      private void SetRegulationMode(string regulationMode)
      {
         // Compared case-insensitively, so Cfm (the airflow mode) shows as Airflow; any other mode
         // text, such as Speed, is kept unchanged.
         RegulationMode = regulationMode.ToLower() == RegulationModeType.Cfm.ToString().ToLower() ? "Airflow" : regulationMode;
      }

      /// <summary>
      /// Builds the full-demand text from the regulation mode: Airflow uses AirflowDemandMax with
      /// CFM, Speed uses SpeedMaxValue with RPM, and every other mode uses the Max of the
      /// horsepower entry matching HP with oz-ft. For example, Speed with SpeedMaxValue 1100 gives
      /// 1100 RPM.
      /// </summary>
      private void SetFullDemand(MPT51ConfigurationModel configModel)
      {
         // Get the appropriate demand type based off regulation mode
         RegulationModeType regmode = configModel.RegMode;
         if (regmode == RegulationModeType.Cfm)
         {
            string units = " CFM";
            FullDemand = configModel.AirflowDemandMax.ToString() + units;
         }
         else if (regmode == RegulationModeType.Speed)
         {
            string units = " RPM";
            FullDemand = configModel.SpeedMaxValue.ToString() + units;
         }
         else
         {
            string units = " oz-ft";
            FullDemand = (MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == configModel.HP.ToString().ToLower()).First()).Max.ToString() + units;
         }
      }
      #endregion
   }
}
