/*
 * The Ensite program summary (mode, voltage, horsepower) from the Ensite metadata lists; the shared
 * program summary does the work.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.Ensite.ViewModels.DevUnit
{
    /// <summary>
    /// Binds the shared program summary base to the Ensite metadata and configuration model types;
    /// it adds no members, so all behavior comes from the base.
    /// </summary>
    public class EnsitProgramSummaryViewModel : ProgramSummaryViewModelBase<EnsiteMetadataConfiguration, EnsiteConfigurationModel>
    {
        /// <summary>
        /// Passes all four dependencies unchanged to the base constructor; nothing is stored or
        /// initialized here.
        /// </summary>
        public EnsitProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(configurationBusinessLogic, applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
