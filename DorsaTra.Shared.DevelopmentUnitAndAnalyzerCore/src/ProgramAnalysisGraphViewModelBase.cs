/*
 * Base for the program analysis graph screen that holds the shared development unit and analyzer
 * model, so the graph reads its axis settings from the same instance the other screens update. The
 * setter lets a derived class or a binding swap in a different model; no change notification is
 * raised when it does.
 */
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore
{
    public class ProgramAnalysisGraphViewModelBase : ViewModelBase
    {
        #region Fields
        protected DevelopmentUnitAndAnalyzerSharedModelBase _developmentUnitAndAnalyzerSharedModel; 
        #endregion

        #region Constructors
        public ProgramAnalysisGraphViewModelBase(DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
        {
            this._developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
        }
        #endregion

        #region Properties
        public virtual DevelopmentUnitAndAnalyzerSharedModelBase DevelopmentUnitAndAnalyzerSharedModel
        {
            get
            {
                return _developmentUnitAndAnalyzerSharedModel;
            }
            set
            {
                _developmentUnitAndAnalyzerSharedModel = value;
            }
        }
        #endregion
    }
}
