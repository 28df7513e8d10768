/*
 * The MPT51 development unit's shared model (one instance for the dev-unit, summary and graph
 * screens), giving the program configuration as the MPT51 configuration model (as the other
 * families' shared models do).
 */
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.MPT51.Models.DevUnit
{
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
    {
        public MPT51ConfigurationModel ProgramConfigurationModel
        {
            get { return _programConfigurationModel as MPT51ConfigurationModel; }
            set { _programConfigurationModel = value; }
        }
    }
}
