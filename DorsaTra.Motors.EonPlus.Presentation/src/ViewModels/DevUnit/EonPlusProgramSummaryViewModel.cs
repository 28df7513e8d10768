/*
 * EonPlusProgramSummaryViewModel fills the summary fields (voltage, horsepower, rotation,
 * regulation, operating mode) either from the metadata defaults or from a program read out of a
 * saved application file. Both load paths finish by storing the resulting configuration in the
 * shared development-unit model, so other screens see the same program. The constructor must set
 * MetadataConfigurations before either load method runs, because both look up display text in its
 * option lists.
 */
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit
{
    public class EonPlusProgramSummaryViewModel: ProgramSummaryViewModelBase
    {
        /// <summary>
        /// Supplies both the metadata option lists and the default configuration model.
        /// </summary>
        private IConfigurationBusinessLogic _configurationBusinessLogic;
        private string _Rotation;

        public EonPlusProgramSummaryViewModel(
            IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
      IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel) : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            _configurationBusinessLogic = configurationBusinessLogic;
            // The cast throws if the business logic returns metadata of another type, so this view
            // model only works with Eon+ metadata.
            base.MetadataConfigurations = (EonPlusMetadataConfiguration)_configurationBusinessLogic.GetMetadataConfiguration();
        }

        #region Properties
        public string Rotation
        {
            get { return _Rotation; }
            set { SetProperty(ref _Rotation, value); }
        }
        /// <summary>
        /// Typed view of the base metadata; it is null only if the base value was replaced with
        /// another type after construction.
        /// </summary>
        public EonPlusMetadataConfiguration MetadataConfigurations
        {
            get { return base.MetadataConfigurations as EonPlusMetadataConfiguration; }
        }

        public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel
        {
            get { return developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel; }
        }
        #endregion
        /// <summary>
        /// Each lookup expects at least one entry marked Selected; with none, FirstOrDefault gives
        /// null and reading Text throws.
        /// </summary>
        public override ProgramConfigurationModel LoadDefaultValues()
        {
            base.LoadDefaultValues();

            Rotation = MetadataConfigurations.DirectionOfRotations.Where(rotation => rotation.Selected).FirstOrDefault().Text;
            RegulationMode = MetadataConfigurations.RegulationModes.Where(regulation => regulation.Selected).FirstOrDefault().Text;

            var programConfigurationModel = _configurationBusinessLogic.GetMetaDataAsConfigurationModel();
            // User memory is initialized before the model is shared, so later screens never see it
            // uninitialized.
            programConfigurationModel.InitializeUserMemory();
            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = (EonPlusConfigurationModel)programConfigurationModel;

            return programConfigurationModel;
        }

    public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
    {
      // For example, ApplicationPath "Apps" and applicationName "Pump" give
      // "Apps\Pump.MELVAVEL_Application".
      var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";

      ApplicationDataModel applicationData;
      EonPlusConfigurationModel programConfigurationModel;
      MotorProgramService.GetProgramWithApplicationData(applicationPath, programName, out applicationData, out programConfigurationModel);
      programConfigurationModel.InitializeUserMemory();

      // The operating mode is passed as the enum's name text.
      SetOperatingMode(programConfigurationModel.OpMode.ToString());

      // Voltage is matched exactly, but the other lookups compare lower-cased text. First throws
      // if no option matches, and FirstOrDefault makes reading Text throw.
      Volts = MetadataConfigurations.Voltages.Where(volt=>volt.Value == programConfigurationModel.Voltage).FirstOrDefault().Text;
      HorsePower = MetadataConfigurations.Horsepowers.Where(hp => hp.Value.ToLower() == programConfigurationModel.HP.ToString().ToLower()).First().Text;
      Rotation = MetadataConfigurations.DirectionOfRotations.Where(rotation => rotation.Value.ToLower() == programConfigurationModel.DirectionOfRotation.ToString().ToLower()).First().Text;
      RegulationMode = MetadataConfigurations.RegulationModes.Where(regulation => regulation.Value.ToLower() == programConfigurationModel.RegulationMode.ToString().ToLower()).First().Text;

      // Publishing the loaded model here replaces any earlier default or loaded program for the
      // other development-unit screens.
      DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = programConfigurationModel;

      return programConfigurationModel;
    }
    }
}
