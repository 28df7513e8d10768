/*
 * Fills the Outdoor460 program summary: voltage, horsepower and the full-demand value, each looked
 * up in the voltage and horsepower lists of the metadata configuration. LoadDefaultValues serves a
 * new program, and LoadProgramInformation reads an existing program from its application file.
 * UpdateDataFromSharedModel and ReadData let the base class refresh first and then recompute
 * FullDemand. Those refreshes read HP from the configuration model stored on the shared
 * development-unit model, so that model must hold a configuration before they run.
 */
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MetadataConfiguration = DorsaTra.Modules.MotorProgram.Infrastructure.Models.MetadataConfiguration;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class Outdoor460ProgramSummaryViewModel : ProgramSummaryViewModelBase
    {
        private string _fullDemand;

        public Outdoor460ProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            // Every FullDemand lookup reads these lists, so they are loaded here. The cast throws
            // if the business logic returns a different configuration type.
            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            // The regulation mode shown for this motor is fixed to torque.
            _RegulationMode = "TORQUE";
        }

        public string FullDemand
        {
            get => _fullDemand;
            set => SetProperty(ref _fullDemand, value);
        }

        /// <summary>
        /// The as cast returns null if the shared model given to the base is not this derived type.
        /// </summary>
        public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel => 
            developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel;

        /// <summary>
        /// Each MotorProgram/MotorApplication has its own default config values
        /// </summary>
        public override ProgramConfigurationModel LoadDefaultValues()
        {
            DorsaTra.Motors.Outdoor460.Infrastructure.Models.Outdoor460ConfigurationModel configurationModel = default(DorsaTra.Motors.Outdoor460.Infrastructure.Models.Outdoor460ConfigurationModel);
            base.LoadDefaultValues();
            
            // The horsepower entry marked Selected is found, and Max is taken from the first entry
            // with the same Value. With no entry selected, the comparison is against null, and
            // First throws if nothing matches.
            FullDemand =
                MetadataConfigurations.Horsepowers.Where(hp => hp.Value == MetadataConfigurations.Horsepowers
                    .Where(horsepower => horsepower.Selected)
                    .FirstOrDefault()?.Value)
                    .First()
                    .Max.ToString();
            
            //we need to add new details to existing sharedModel
            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;
            return null;
        }
        
        /// <summary>
        /// Retrieve values from existing program to view
        /// </summary>
        public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            // The file path is the application name plus the .MELVAVEL_Application extension, inside
            // the configured application folder.
            string filePath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
            DorsaTra.Motors.Outdoor460.Infrastructure.Models.Outdoor460ConfigurationModel configurationModel = default(DorsaTra.Motors.Outdoor460.Infrastructure.Models.Outdoor460ConfigurationModel);
            ApplicationDataModel applicationDataModel = default(ApplicationDataModel);
            // The application data and the configuration model both come back through out
            // parameters. Only the configuration model is used afterwards.
            MotorProgramService.GetProgramWithApplicationData<DorsaTra.Modules.MotorProgram.Infrastructure.Models.ApplicationDataModel, DorsaTra.Motors.Outdoor460.Infrastructure.Models.Outdoor460ConfigurationModel>(filePath, programName, out applicationDataModel, out configurationModel);

            configurationModel.InitializeUserMemory();
            SetOperatingMode(configurationModel.OpMode.ToString());
            // The voltage is matched on Value and shown as Text. FirstOrDefault gives null when no
            // voltage matches, and the Text access then throws.
            Volts = MetadataConfigurations.Voltages.Where(volt => volt.Value == configurationModel.Voltage).FirstOrDefault().Text;
            // The match is case-insensitive: both the entry value and the model's HP are
            // lower-cased as strings. First throws if no entry matches.
            HorsePower =
                MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())
                    .First()
                    .Text;

            // This uses the same horsepower match as above, but shows the entry's Max instead of
            // its Text.
            FullDemand =
                MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())
                    .First()
                    .Max.ToString();
            
            
            //Update shared model data from new program
            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;

            return configurationModel;
        }

        /// <summary>
        /// The base model call makes updates to the view in the devunit while the
        /// sharedmodel is updated in its called class.
        /// </summary>
        public override void UpdateDataFromSharedModel()
        {
            // The base refresh runs first. FullDemand is then recomputed from the shared model's
            // HP, matched the same way as in LoadProgramInformation.
            base.UpdateDataFromSharedModel();
            FullDemand =
                MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower())
                    .First()
                    .Max.ToString();
        }

        /// <summary>
        /// base class handles availability of hardware. Since it's handled in base
        /// only one thing needs to be setting that's  not touched yet.
        /// </summary>
        public override void ReadData()
        {
            // FullDemand is derived after base.ReadData with the same horsepower match. It needs
            // the shared configuration model that LoadProgramInformation stores.
            base.ReadData();
            FullDemand =
                MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower())
                    .First()
                    .Max.ToString();
        }
    }
}
