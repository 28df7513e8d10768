/*
 * ProgramAnalysisGraphViewModel is the Eon+ graph view model; all of its behaviour comes from
 * ProgramAnalysisGraphViewModelBase, and it only passes the shared development-unit model to that
 * base.
 */
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
