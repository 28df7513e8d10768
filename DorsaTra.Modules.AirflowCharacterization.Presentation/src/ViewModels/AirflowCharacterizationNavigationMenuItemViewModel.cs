/*
 * Acts as a navigation menu entry whose command resolves the navigation service and puts the
 * characterization and constant calculation views into the content region. The constructor
 * subscribes to tool navigation state events, and each event recalculates IsChecked. Visibility is
 * worked out from a license provider that is resolved lazily and then cached.
 */
using System.Windows;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Views;
using Microsoft.Practices.ServiceLocation;
using Prism.Mvvm;
using Prism.Events;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels
{
    public class AirflowCharacterizationNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        #region Private members
        private ILicenseProvider _licenseProvider;
        private bool _isChecked;
        #endregion

        #region Constructors
        public AirflowCharacterizationNavigationMenuItemViewModel(ICommunicationService communicationService)
        {
            RunAirflowCharacterizationCommand =
                new Command(DisplayAirflowCharacterization);

            // Runs on the publisher's thread, so the property change notification is raised on
            // whatever thread published the event.
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                arg =>
                {
                    // An event for any other tool, or an inactive event for this tool, clears the
                    // check.
                    IsChecked = (arg.ToolsMenu == ToolsMenu.AirflowCharacterization) && arg.IsActive;
                }, ThreadOption.PublisherThread);
        }
        #endregion

        #region Private methods
        private void DisplayAirflowCharacterization()
        {
            INavigationService navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            // Both views target the same "ContentRegion", so the characterization view and the
            // constant calculation view share that region.
            navigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(AirflowCharacterizationView));
            navigationService.AddViewToRegionOrActive("ContentRegion", typeof(ConstantCalcView));
        }
        #endregion

        #region ViewModel Properties
        /// <summary>
        /// Resolved on first use rather than in the constructor, then reused for every later
        /// license query.
        /// </summary>
        private ILicenseProvider LicenseProvider => _licenseProvider ?? (_licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>());
        public bool IsInternalLicense => LicenseProvider.IsInternalUse;
        /// <summary>
        /// Recomputed on every read and never raises a change notification, so bindings see license
        /// changes only when they re-read it.
        /// </summary>
        public Visibility IsAirflowCharacterizationVisible
        {
            get
            {
                if (IsInternalLicense)
                    return Visibility.Visible;

                var productTypes = new[] { ProductTypes.Generic, ProductTypes.MELVAVELStandO, ProductTypes.MELVAVELCommercialStandO, ProductTypes.MELVAVELCommercial };
                // Returns Visible at the first product type that supports either function, so
                // Collapsed means none of the four did.
                foreach (var productType in productTypes)
                {
                    if (LicenseProvider.IsCCFMSupported(productType) || LicenseProvider.IsAppAndProgramFunctionsSupported(productType))
                        return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public ICommand RunAirflowCharacterizationCommand { get; }
        #endregion

        #region IOrder
        public float OrderIndex => 50f;
        #endregion
    }
}
