/*
 * The EnsiteAir460 development unit's shared model (one instance for the dev-unit, summary and graph
 * screens), giving the program configuration as the EnsiteAir460 configuration model.
 */
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.EnsiteAir460.Models.DevUnit
{
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
    {
        public EnsiteAir460ConfigurationModel ProgramConfigurationModel
        {
            get { return _programConfigurationModel as EnsiteAir460ConfigurationModel; }
            set { _programConfigurationModel = value; }
        }
    }
}
