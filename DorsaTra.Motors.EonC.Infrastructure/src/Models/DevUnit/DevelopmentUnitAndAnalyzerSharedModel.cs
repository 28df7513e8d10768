/*
 * The state the EonC development unit, program summary and analysis graph share (one container
 * singleton, registered by EonCProgramModule): the program configuration, typed as EonC's.
 */
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit
{
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
    {
        public new EonCConfigurationModel ProgramConfigurationModel
        {
            get { return _programConfigurationModel as EonCConfigurationModel; }
            set { _programConfigurationModel = value; }
        }
    }
}
