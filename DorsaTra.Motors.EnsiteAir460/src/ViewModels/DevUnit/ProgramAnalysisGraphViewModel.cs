/*
 * Binds the program analysis graph to the EnsiteAir460 shared development-unit model; all graph
 * behaviour comes from the base class.
 */
using DorsaTra.Motors.EnsiteAir460.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
