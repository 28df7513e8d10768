/*
 * Binds the program analysis graph to the Ensite shared development-unit model; all graph
 * behaviour comes from the base class.
 */
using DorsaTra.Motors.Ensite.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.Ensite.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
