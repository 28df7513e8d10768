/*
 * Binds the program analysis graph to the Outdoor460 shared development-unit model. All graph
 * behaviour comes from the base class, and the typed constructor accepts only this motor's shared
 * model.
 */
using DorsaTra.Motors.Outdoor460.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
    {
        public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(developmentUnitAndAnalyzerSharedModel)
        {
        }
    }
}
