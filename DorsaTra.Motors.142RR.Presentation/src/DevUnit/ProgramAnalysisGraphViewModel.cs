/*
 * Binds the program analysis graph to the 142RR shared development-unit model; all graph behaviour
 * comes from the base class.
 */
using DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors._142RR.Presentation.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
