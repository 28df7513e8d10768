/*
 * The EonC program summary of the development unit and analyzer: the defaults come from the EonC
 * metadata (base), a saved program is read from its application file through the EonC program
 * service (shared program summary, plus its regulation mode); either way the configuration is kept
 * on the shared development-unit model.
 */
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit
{
    public class EonCProgramSummaryViewModel : ProgramSummaryViewModelBase<EonCMetadataConfiguration, EonCConfigurationModel>
    {
        private readonly IConfigurationBusinessLogic _configurationBusinessLogic;

        public EonCProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(configurationBusinessLogic, applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            _configurationBusinessLogic = configurationBusinessLogic;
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

        protected override void ShowProgram(EonCConfigurationModel configurationModel)
        {
            base.ShowProgram(configurationModel);
            RegulationMode = ((EonCMetadataConfiguration)MetadataConfigurations).RegulationModes.FirstOrDefault(mode => mode.Id == (int)configurationModel.RegMode)?.Text;
        }
    }
}
