/*
 * The EonC program summary of the development unit and analyzer: the defaults come from the EonC
 * metadata (base), a saved program is read from its application file through the EonC program
 * service; either way the configuration is kept on the shared development-unit model.
 */
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit
{
    public class EonCProgramSummaryViewModel : ProgramSummaryViewModelBase
    {
        private readonly IConfigurationBusinessLogic _configurationBusinessLogic;

        public EonCProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            _configurationBusinessLogic = configurationBusinessLogic;
            MetadataConfigurations = (EonCMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
        }

        private DevelopmentUnitAndAnalyzerSharedModel SharedModel => (DevelopmentUnitAndAnalyzerSharedModel)developmentUnitAndAnalyzerSharedModel;

        public override ProgramConfigurationModel LoadDefaultValues()
        {
            base.LoadDefaultValues();
            RegulationMode = ((EonCMetadataConfiguration)MetadataConfigurations).RegulationModes.FirstOrDefault(mode => mode.Selected)?.Text;

            var configurationModel = _configurationBusinessLogic.GetMetaDataAsConfigurationModel();
            configurationModel.InitializeUserMemory();
            SharedModel.ProgramConfigurationModel = (EonCConfigurationModel)configurationModel;
            return configurationModel;
        }

        public override ProgramConfigurationModel LoadProgramInformation(string applicationName, string programName)
        {
            var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName) + ".MELVAVEL_Application";
            MotorProgramService.GetProgramWithApplicationData<ApplicationDataModel, EonCConfigurationModel>(applicationPath, programName, out _, out var configurationModel);
            configurationModel.InitializeUserMemory();

            SetOperatingMode(configurationModel.OpMode.ToString());
            Volts = MetadataConfigurations.Voltages.FirstOrDefault(volt => volt.Value == configurationModel.Voltage)?.Text;
            HorsePower = MetadataConfigurations.Horsepowers.FirstOrDefault(hp => hp.Value.ToLower() == configurationModel.HP.ToString().ToLower())?.Text;
            RegulationMode = ((EonCMetadataConfiguration)MetadataConfigurations).RegulationModes.FirstOrDefault(mode => mode.Id == (int)configurationModel.RegMode)?.Text;

            SharedModel.ProgramConfigurationModel = configurationModel;
            return configurationModel;
        }
    }
}
