/*
 * Shows, activates and removes views in Prism regions, either from a given instance or by
 * resolving a type through the service locator. Most public methods resolve the region with
 * GetRegion, look for a current view by exact or base type, and then either add or register a new
 * view or activate the one found. Docked pane views also go through ManageSelectedView, which sets
 * IsSelected on the view models of the region's panes so that only the given pane's model is true.
 * Activation also sets IsActive on the view model. Overloads that take an IRegionManager work on
 * that manager; the others use the one passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Practices.ServiceLocation;
using Prism.Mvvm;
using Prism.Regions;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.Navigation.Interfaces;

namespace DorsaTra.Shared.Navigation
{
    public class NavigationService:INavigationService
    {
        /// <summary>
        /// Default manager for every overload without an IRegionManager parameter. GetRegion may
        /// still swap in the service locator's manager when this one has no regions.
        /// </summary>
        private readonly IRegionManager _regionManager;
        

        public NavigationService(IRegionManager regionManager)
        {
            if (regionManager == null) throw new ArgumentNullException("regionManager");

            _regionManager = regionManager;
        }

        public IRegionManager GetDefaultRegionManager()
        {
            return _regionManager;
        }

        /// <summary>
        /// Returns a scoped manager from the default one; the overloads that take an IRegionManager
        /// can then target it.
        /// </summary>
        public IRegionManager CreateRegionManager()
        {
            return _regionManager.CreateRegionManager();
        }

        /// <summary>
        /// Add comes before Activate and ManageSelectedView because the selection pass walks
        /// region.Views and can only mark the view once it is in that collection.
        /// </summary>
        public void AddViewToRegion(string regionName, object view)
        {
            var region = GetRegion(_regionManager, regionName);
            region.Add(view);
            region.Activate(view);
            ManageSelectedView(region, view);
        }

        public void AddViewToRegion(string regionName, Type viewType)
        {
            // Whether this yields a fresh instance or a shared one depends on how viewType is
            // registered in the container.
            var view = ServiceLocator.Current.GetInstance(viewType);
            AddViewToRegion(regionName, view);
        }

        public void ActivateView(string regionName, Type viewType)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            ActivateView(GetRegion(_regionManager, regionName), view);
        }

        /// <summary>
        /// A match must have exactly viewType, so a region holding a subclass of viewType still
        /// gets a second, new view added.
        /// </summary>
        public void AddViewToRegionOrActive(string regionName, Type viewType)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            if (view == null)
            {
                AddViewToRegion(regionName, viewType);
                return;
            }

            ActivateView(_regionManager, regionName, view);
        }

        /// <summary>
        /// Returns the view that ends up active: the existing match or the newly resolved instance.
        /// </summary>
        public object AddViewToRegionOrActiveWithReturn(string regionName, Type viewType)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            if (view == null)
            {
                view = ServiceLocator.Current.GetInstance(viewType);
                AddViewToRegion(regionName, view);
            }
            else
            {
                ActivateView(_regionManager, regionName, view);
            }

            return view;
        }

        /// <summary>
        /// viewType only decides whether a view already exists; when none does, view1 is added, and
        /// the code does not check it against viewType.
        /// </summary>
        public void AddViewToRegionOrActive(string regionName, Type viewType, object view1)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            if (view == null)
            {
                AddViewToRegion(regionName, view1);
                return;
            }

            ActivateView(_regionManager, regionName, view);
        }

        /// <summary>
        /// The view is resolved once, and the lambda hands Prism that same instance whenever the
        /// region asks for it. The selection pass runs only if the region already exists, because
        /// GetRegion needs it by name.
        /// </summary>
        public object RegisterViewByTypeWithRegion(string regionName, Type viewType)
        {
            var view = ServiceLocator.Current.GetInstance(viewType);
            Func<object> getView = () => view;
            _regionManager.RegisterViewWithRegion(regionName,getView);
            if (_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                var region1 = GetRegion(_regionManager, regionName);
                ManageSelectedView(region1, view);
            }
            return view;
        }

        
        
        /// <summary>
        /// Same steps as the method above, but without returning the view.
        /// </summary>
        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            var view = ServiceLocator.Current.GetInstance(viewType);
            Func<object> getView = () => view;
            _regionManager.RegisterViewWithRegion(regionName, getView);
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return;
            }
            var region = GetRegion(_regionManager, regionName);
            ManageSelectedView(region, view);
        }

        /// <summary>
        /// Does nothing unless view is a document or dockable pane. Otherwise it walks every pane
        /// in the region and sets IsSelected to true on the pane that is view and false on the
        /// others. Views in the region that are not panes keep their flag.
        /// </summary>
        private void ManageSelectedView(IRegion region, object view)
        {
            
            if (!(view is RadDocumentPaneViewBase) && !(view is DockableContentPaneViewBase))
            {
                return;
            }

            foreach (var v in region.Views)
            {
                if (v is RadDocumentPaneViewBase || v is DockableContentPaneViewBase)
                {
                    if (view != v)
                    {
                        // The type tests use the given view's view model, while the flag is
                        // written on the view model of the current pane v.
                        if (view is Shared.MVVM.Views.Interfaces.IView)
                        {
                            if ((view as Shared.MVVM.Views.Interfaces.IView)?.ViewModel is IRegionContent)
                            {
                                if ((v as Shared.MVVM.Views.Interfaces.IView)?.ViewModel is IRegionContent paneContent)
                                    paneContent.IsSelected = false;
                            }
                        }
                    }
                    else
                    {
                        if (view is Shared.MVVM.Views.Interfaces.IView)
                        {
                            if ((view as Shared.MVVM.Views.Interfaces.IView)?.ViewModel is IRegionContent)
                            {
                                ((v as Shared.MVVM.Views.Interfaces.IView)?.ViewModel as IRegionContent).IsSelected =
                                    true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as RegisterViewWithRegionOrActive below, but returns either the existing view or
        /// the newly registered one.
        /// </summary>
        public object RegisterViewByTypeWithRegionOrActive(string regionName, Type viewType)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            if (view == null)
            {
                view = RegisterViewByTypeWithRegion(regionName, viewType);
            }
            else
            {
                ActivateView(_regionManager, regionName, view);
            }

            return view;
        }

        public void RegisterViewWithRegionOrActive(string regionName, Type viewType)
        {
            var view = GetRegionViewType(_regionManager, regionName, viewType);
            if (view == null)
            {
                RegisterViewWithRegion(regionName, viewType);
                return;
            }

            ActivateView(_regionManager, regionName, view);
        }

        /// <summary>
        /// Removing here leaves the other panes' IsSelected flags as they are, unlike the overload
        /// that takes an IRegionManager.
        /// </summary>
        public void RemoveViewFromRegion(string regionName, object view)
        {
            var region = GetRegion(_regionManager, regionName);
            if (region.Views.Contains(view))
            {
                region.Remove(view);
            }
        }

        /// <summary>
        /// The Cast requires every view in the region to implement IView. The view model is matched
        /// by reference, and only the first view holding it is removed.
        /// </summary>
        public void RemoveViewModelFromRegion(string regionName, object viewModel)
        {
            var region = GetRegion(_regionManager, regionName);
            var viewContainingViewModel = region.Views.Cast<Shared.MVVM.Views.Interfaces.IView>().FirstOrDefault(v => v.ViewModel == viewModel);
            if (viewContainingViewModel != null)
            {
                region.Remove(viewContainingViewModel);
            }
        }

        /// <summary>
        /// Unlike the default-manager overload, this one does not update pane selection.
        /// </summary>
        public void AddViewToRegion(IRegionManager regionManager, string regionName, object view)
        {
            var region = GetRegion(regionManager, regionName);
            region.Add(view);
            region.Activate(view);
        }

        public void AddViewToRegion(IRegionManager regionManager, string regionName, Type viewType)
        {
            var view = ServiceLocator.Current.GetInstance(viewType);
            AddViewToRegion(regionManager, regionName, view);
        }

        public void ActivateView(IRegionManager regionManager, string regionName, Type viewType)
        {
            var view = GetRegionViewType(regionManager, regionName, viewType);
            ActivateView(GetRegion(regionManager, regionName), view);
        }

        public void AddViewToRegionOrActive(IRegionManager regionManager, string regionName, Type viewType)
        {
            var view = GetRegionViewType(regionManager, regionName, viewType);
            if (view == null)
            {
                AddViewToRegion(regionManager, regionName, viewType);
                return;
            }

            ActivateView(regionManager, regionName, view);
        }

        /// <summary>
        /// Registers without running the selection pass, even when the region already exists.
        /// </summary>
        public void RegisterViewWithRegion(IRegionManager regionManager, string regionName, Type viewType)
        {
            var view = ServiceLocator.Current.GetInstance(viewType);
            Func<object> getView = () => view;
            regionManager.RegisterViewWithRegion(regionName, getView);
        }

        public void RegisterViewWithRegionOrActive(IRegionManager regionManager, string regionName, Type viewType)
        {
            var view = GetRegionViewType(regionManager, regionName, viewType);
            if (view == null)
            {
                RegisterViewWithRegion(regionManager, regionName, viewType);
                return;
            }    
                
            ActivateView(regionManager, regionName, view);
        }

        /// <summary>
        /// ManageSelectedView runs after Remove, so the removed view is no longer in region.Views
        /// and matches no pane. If its view model is IRegionContent, every remaining pane is set to
        /// IsSelected false.
        /// </summary>
        public void RemoveViewFromRegion(IRegionManager regionManager, string regionName, object view)
        {
            var region = GetRegion(regionManager, regionName);
            if (region.Views.Contains(view))
            {
                region.Remove(view);
                ManageSelectedView(region, view);
            }
                
        }

        /// <summary>
        /// By default only the first view of exactly viewType is removed; passing false removes
        /// every view of that type.
        /// </summary>
        public void RemoveViewFromRegion(string regionName, Type viewType, bool removeFirstOnly = true)
        {
            var region = GetRegion(_regionManager, regionName);
            if (removeFirstOnly)
            {
                RemoveFirstViewFromRegion(region, viewType);
            }
            else
            {
                RemoveAllViewsFromRegion(region, viewType);
            }
        }

        public void RemoveViewFromRegion(IRegionManager regionManager, string regionName, Type viewType, bool removeFirstOnly = true)
        {
            var region = GetRegion(regionManager, regionName);
            if (removeFirstOnly)
            {
                RemoveFirstViewFromRegion(region, viewType);
            }
            else
            {
                RemoveAllViewsFromRegion(region, viewType);
            }
        }

        /// <summary>
        /// Only active views count, and a view model is kept only when its direct base class is
        /// TViewModel. For example, if Foo derives from TViewModel, a Foo is returned; if Bar
        /// derives from Foo, a Bar is not, and neither is an instance of TViewModel itself. Every
        /// active view must implement IView for the cast to succeed.
        /// </summary>
        public List<TViewModel> GetOpenedDockableContentViewModels<TViewModel>(string regionName)
        {
            var region = GetRegion(_regionManager, regionName);
            var columnStripControlItemViewModels = new List<TViewModel>();
            foreach (var viewModel in region.ActiveViews.Select(v => ((Shared.MVVM.Views.Interfaces.IView) v).ViewModel))
            {
              if(viewModel.GetType().BaseType == typeof(TViewModel))
              {
                columnStripControlItemViewModels.Add(((TViewModel)viewModel));
              }
            }

            return columnStripControlItemViewModels;
        }
        /// <summary>
        /// Despite the callee's name, removeFirstOnly is passed through, so false removes every
        /// view that matches.
        /// </summary>
        public void RemoveViewFromRegionWithBaseCheck(string regionName, Type viewType, bool removeFirstOnly = true)
        {
            var region = GetRegion(_regionManager, regionName);
            
            
                RemoveFirstViewFromRegionWithBaseTypeCheck(region, viewType,removeFirstOnly);
        }

        public void RemoveAllViewsFromRegion(string regionName)
        {
            var region = GetRegion(_regionManager, regionName);
            region.RemoveAll();
        }

        /// <summary>
        /// Matches on exact runtime type only, and the first match in the region's view order wins.
        /// </summary>
        private static object GetRegionViewType(IRegionManager regionManager, string regionName, Type viewType)
        {
            var region = GetRegion(regionManager, regionName);
            return region.Views.FirstOrDefault(v => v.GetType() == viewType);
        }

        /// <summary>
        /// Matches viewType itself or a class one level below it. If A derives from B and B derives
        /// from C, asking for C finds a C or a B but not an A.
        /// </summary>
        private static object GetRegionViewTypeWithBaseCheck(IRegionManager regionManager, string regionName, Type viewType)
        {
            var region = GetRegion(regionManager, regionName);
            return region.Views.FirstOrDefault(v => v.GetType() == viewType || v.GetType().BaseType == viewType);
        }

        public object GetViewWithBaseCheck(string regionName, Type viewType)
        {
            return GetRegionViewTypeWithBaseCheck(_regionManager, regionName, viewType);
        }

        /// <summary>
        /// When the given manager has no regions at all, for example a scoped one not yet attached,
        /// the lookup falls back to the manager from the service locator.
        /// </summary>
        private static IRegion GetRegion(IRegionManager regionManager, string regionName)
        {
            if (!regionManager.Regions.Any())
            {
                regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            }

            return regionManager.Regions[regionName];
        }

        private static void ActivateView(IRegionManager regionManager, string regionName, Object view)
        {
            ActivateView(GetRegion(regionManager, regionName), view);
        }

        /// <summary>
        /// After Prism activation, the view model's IsActive is set to true when it is
        /// IRegionContent. It is never reset to false here.
        /// </summary>
        private static void ActivateView(IRegion region, Object view)
        {
            region.Activate(view);
            if (view is Shared.MVVM.Views.Interfaces.IView regionContent)
            {
                if (regionContent.ViewModel is IRegionContent region1)
                {
                    if (!region1.IsActive)
                    {
                        region1.IsActive = true;
                    }                    
                }
            }
        }

        private void RemoveAllViewsFromRegion(IRegion region, Type viewType)
        {
            // ToList takes a snapshot so that region.Remove does not change the collection while
            // it is being enumerated.
            foreach (var view in region.Views.ToList().Where(view => view.GetType() == viewType))
            {
                region.Remove(view);
            }
        }

        private void RemoveFirstViewFromRegion(IRegion region, Type viewType)
        {
            // The return after the first Remove limits this method to at most one view.
            foreach (var view in region.Views.ToList().Where(view => view.GetType() == viewType))
            {
                region.Remove(view);
                return;
            }
        }

        private void RemoveFirstViewFromRegionWithBaseTypeCheck(IRegion region, Type viewType, bool removeFirstOnly = true)
        {
            // The filter is the same as in GetRegionViewTypeWithBaseCheck: the exact type or a
            // direct subclass of viewType.
            foreach (var view in region.Views.ToList().Where(view => view.GetType() == viewType || view.GetType().BaseType == viewType))
            {
                region.Remove(view);
                if (removeFirstOnly)
                {
                    return;
                }
              
            }
        }
    }
}
