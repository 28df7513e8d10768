/*
 * The EonC program analysis graph: all of its behaviour comes from ProgramAnalysisGraphViewModelBase
 * over the EonC shared development-unit model.
 */
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
