/*
 * Connects the shared program analysis graph behaviour to this motor family's shared model type;
 * the constructor only passes that model to the base class.
 */
using DorsaTra.Motors.MPT51.Models.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   public class ProgramAnalysisGraphViewModel : ProgramAnalysisGraphViewModelBase
   {
      public ProgramAnalysisGraphViewModel(DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
         : base(developmentUnitAndAnalyzerSharedModel)
      {
      }
   }
}
