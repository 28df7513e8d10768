/*
 * Picks the tree template for motor type nodes. For a MotorTypeViewModel it publishes
 * ApplicationListMotorTypeAddedEvent, then looks up the template key left in the event args,
 * falling back to the default key when none was set or anything throws. Other items get null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Modules.ApplicationList.Resources;

namespace DorsaTra.Modules.ApplicationList.Presentation.StyleSelectors
{
    /// <summary>
    /// DataTemplateSelector for tree view item template in Application List user interface
    /// </summary>
    public class MotorTreeItemTemplateSelector : DataTemplateSelector
    {
        #region Constants & Statics

        private const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";

        #endregion

        #region Private fields

        /// <summary>
        /// Both services are taken from the service locator on first use unless they were assigned
        /// before.
        /// </summary>
        private ICommunicationService _communicationService;
        private IAppLogger _logger; 

        #endregion

        #region Public Properties

        public ICommunicationService CommunicationService
        {
            get { return _communicationService ?? (_communicationService = ServiceLocator.Current.GetInstance<ICommunicationService>()); }
            set { _communicationService = value; }
        }

        public IAppLogger Logger
        {
            get { return _logger ?? (_logger = ServiceLocator.Current.GetInstance<IAppLogger>()); }
            set { _logger = value; }
        } 

        #endregion

        #region Public methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var viewModelTemplate = item as MotorTypeViewModel;
            if (viewModelTemplate == null)
                return null;
            try
            {
                // The region manager is passed as null here, unlike in the event raised from the
                // MotorType setter of MotorTypeViewModel.
                var eventArgs = new ApplicationListMotorTypeAddedEventArgs(viewModelTemplate.MotorType,null);
                CommunicationService.PublishEvent<ApplicationListMotorTypeAddedEvent, ApplicationListMotorTypeAddedEventArgs>(eventArgs);
                // The key is read after publishing, so a subscriber may set ItemTemplateKey on the
                // args. A null key selects the default key, and a missing resource or one that is
                // not a DataTemplate gives null.
                return Application.Current.Resources[eventArgs.ItemTemplateKey ?? DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY] as DataTemplate;
            }
            catch (Exception ex)
            {
                // Any exception is logged to file and the default template is still returned.
                Logger.Error(LogTypes.File, Resource.LOGGING_MODULE_NAME, ex.Message, ex);
                return Application.Current.Resources[DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY] as DataTemplate;
            }
        } 
        #endregion
        
    }
}
