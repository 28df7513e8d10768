/*
 * Declares the operations the shell uses to place views in named regions, activate them, remove
 * them and look them up. Most operations come in two forms: one that uses the default region
 * manager, and one that takes an explicit IRegionManager, which GetDefaultRegionManager or
 * CreateRegionManager can supply. Type-based calls name a view by its class, while object-based
 * calls pass an existing view or view model instance.
 */
using System;
using System.Collections.Generic;
using Prism.Regions;

namespace DorsaTra.Shared.Navigation.Interfaces
{
    public interface INavigationService
    {
        void RemoveViewModelFromRegion(string regionName, object viewModel);
        /// <summary>
        /// These return plain object, so callers must cast the view they get back.
        /// </summary>
        object RegisterViewByTypeWithRegionOrActive(string regionName, Type viewType);
        
        object AddViewToRegionOrActiveWithReturn(string regionName, Type viewType);

        object GetViewWithBaseCheck(string regionName, Type viewType);

        IRegionManager GetDefaultRegionManager();

        IRegionManager CreateRegionManager();

        void AddViewToRegion(string regionName, object view);
        void AddViewToRegion(string regionName, Type viewType);

        void ActivateView(string regionName, Type viewType);
        void AddViewToRegionOrActive(string regionName, Type viewType);
        void RegisterViewWithRegion(string regionName, Type viewType);
        void RegisterViewWithRegionOrActive(string regionName, Type viewType);
        void RemoveViewFromRegion(string regionName, object view);

        /// <summary>
        /// These overloads repeat the default-manager operations against a region manager the
        /// caller supplies, such as one from CreateRegionManager.
        /// </summary>
        void AddViewToRegion(IRegionManager regionManager, string regionName, object view);
        void AddViewToRegion(IRegionManager regionManager, string regionName, Type viewType);

        void ActivateView(IRegionManager regionManager, string regionName, Type viewType);
        void AddViewToRegionOrActive(IRegionManager regionManager, string regionName, Type viewType);
        void RegisterViewWithRegion(IRegionManager regionManager, string regionName, Type viewType);
        void RegisterViewWithRegionOrActive(IRegionManager regionManager, string regionName, Type viewType);
        void RemoveViewFromRegion(IRegionManager regionManager, string regionName, object view);

        /// <summary>
        /// Callers that omit removeFirstOnly get true, taken from this interface's declaration at
        /// the call site rather than from the implementing class.
        /// </summary>
        void RemoveViewFromRegion(string regionName, Type viewType, bool removeFirstOnly = true);
        void RemoveViewFromRegion(IRegionManager regionManager, string regionName, Type viewType, bool removeFirstOnly = true);
        void RemoveAllViewsFromRegion(string regionName);

        void AddViewToRegionOrActive(string regionName, Type viewType, object view1);

        void RemoveViewFromRegionWithBaseCheck(string regionName, Type viewType, bool removeFirstOnly = true);
    
        List<TViewModel> GetOpenedDockableContentViewModels<TViewModel>(string regionName);
    }
}
