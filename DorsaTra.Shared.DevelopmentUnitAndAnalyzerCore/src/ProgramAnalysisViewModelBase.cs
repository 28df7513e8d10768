/*
 * Base for the program analysis screen that keeps a read-only reference to the shared model it was
 * constructed with.
 */
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore
{
    public class ProgramAnalysisViewModelBase : ViewModelBase
    {
        #region Constructors
        public ProgramAnalysisViewModelBase(DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
        {
            DevelopmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
        } 
        #endregion

        #region Properties
        public DevelopmentUnitAndAnalyzerSharedModelBase DevelopmentUnitAndAnalyzerSharedModel { get; }
        #endregion

        #region Public methods
        /// <summary>
        /// Empty hook that derived classes override to copy values from the shared model into the
        /// view.
        /// </summary>
        public virtual void UpdateDataFromSharedModel()
        {
        } 
        #endregion
    }
}
