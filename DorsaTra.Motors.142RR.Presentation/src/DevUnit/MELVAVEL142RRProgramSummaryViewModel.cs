/*
 * The 142RR program summary (mode, voltage, horsepower, regulation) from the 142RR metadata lists;
 * the shared program summary does the work and this adds the regulation mode of a saved program.
 */
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors._142RR.Presentation.ViewModels.DevUnit
{
    public class MELVAVEL142RRProgramSummaryViewModel : ProgramSummaryViewModelBase<_142RRMetadataConfiguration, MELVAVEL142RRConfigurationModel>
    {
        public MELVAVEL142RRProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(configurationBusinessLogic, applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
        }

        protected override void ShowProgram(MELVAVEL142RRConfigurationModel configurationModel)
        {
            base.ShowProgram(configurationModel);
            RegulationMode = ((_142RRMetadataConfiguration)MetadataConfigurations).RegulationModes.FirstOrDefault(mode => mode.Id == (int)configurationModel.RegMode)?.Text;
        }
    }
}
