/*
 * The Ensite development unit's shared model (one instance for the dev-unit, summary and graph
 * screens), giving the program configuration as the Ensite configuration model.
 */
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.Ensite.Models.DevUnit
{
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
    {
        public EnsiteConfigurationModel ProgramConfigurationModel
        {
            get { return _programConfigurationModel as EnsiteConfigurationModel; }
            set { _programConfigurationModel = value; }
        }
    }
}
