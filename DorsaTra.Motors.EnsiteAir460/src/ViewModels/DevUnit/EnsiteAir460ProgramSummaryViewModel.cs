/*
 * The EnsiteAir460 program summary (mode, voltage, horsepower) from the EnsiteAir460 metadata lists;
 * the shared program summary does the work.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit
{
    /// <summary>
    /// The type arguments tell the shared summary which metadata class and configuration model to
    /// read for mode, voltage and horsepower.
    /// </summary>
    public class EnsiteAir460ProgramSummaryViewModel : ProgramSummaryViewModelBase<EnsiteAir460MetadataConfiguration, EnsiteAir460ConfigurationModel>
    {
        /// <summary>
        /// The shared model parameter is the base type, so the EnsiteAir460
        /// DevelopmentUnitAndAnalyzerSharedModel, or a model derived from it, fits.
        /// </summary>
        public EnsiteAir460ProgramSummaryViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService,
            IMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(configurationBusinessLogic, applicationSettingsService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
