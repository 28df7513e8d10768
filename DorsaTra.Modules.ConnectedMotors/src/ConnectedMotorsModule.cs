/*
 * Chooses which connected-device view the content region shows, based on the selected
 * communication interface, and adds a menu entry to the view menu. The constructor subscribes to
 * three events straight away, so panel toggles, restore-defaults requests and interface changes
 * can arrive even before OnInitialization registers the first view. Both handlers and the initial
 * choice read the interface from the shared settings service. All of them act through the
 * navigation service on the same "ContentRegion".
 */
using System;
using Prism.Modularity;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.ConnectedMotors.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.Navigation.Interfaces;
using static DorsaTra.Modules.ConnectedMotors.Constants;

namespace DorsaTra.Modules.ConnectedMotors
{
	[Module(ModuleName = MODULE_NAME)]
	public class ConnectedMotorsModule : ModuleBase
	{
		#region Member Variables

		protected readonly ICommunicationService CommunicationService;
		protected readonly IApplicationSettingsServiceBase ApplicationSettingsService;

		#endregion
		#region Construction

		public ConnectedMotorsModule(INavigationService navigationService, 
								     IModuleTracker moduleTracker,
								     ICommunicationService communicationService,
		                             IApplicationSettingsServiceBase applicationSettingsService) : base(MODULE_NAME, navigationService, moduleTracker)
		{
			// Both services are checked before any field is set, so HandleCommunications never
			// subscribes through a null service.
			if (communicationService == null) throw new ArgumentNullException(nameof(communicationService));
			                
            if (applicationSettingsService == null) throw new ArgumentNullException(nameof(applicationSettingsService));
			
            CommunicationService = communicationService;
            ApplicationSettingsService = applicationSettingsService;
			ModuleTracker.RecordModuleConstructed (MODULE_NAME);
			
			// Subscribing here rather than in OnInitialization means events raised before
			// initialization still reach the handlers.
			HandleCommunications ();
		}

		#endregion
		#region Communication

		private void HandleCommunications ()
		{
			CommunicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs> (HandelApplicationPanelVisibilityChanged);
			// Restoring defaults always brings back ConnectedMotorsView, whatever interface is
			// currently selected.
			CommunicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent> (arg => NavigationService.RegisterViewWithRegionOrActive ("ContentRegion", typeof (ConnectedMotorsView)));
			CommunicationService.SubscribeToEvent <CommInterfaceSettingsChangedEvent> (HandleCommInterfaceChangedEvent, keepSubscriberReferenceAlive: true);
		}
		#endregion
		#region ModuleBase implementation

		protected override void OnInitialization()
		{
			ModuleTracker.RecordModuleInitialized(MODULE_NAME);

			NavigationService.RegisterViewWithRegion("ViewMenuRegion", typeof(MyDevicesMenuItemView));

			
			// The null-conditional turns a missing CommInterface into null, which falls into the
			// ConnectedMotorsView case. Any other value, including FeigTcpIp, reaches default and
			// shows the Feig view.
			switch (ApplicationSettingsService.CommInterface?.SelectedCommInterfaceType)
			{
				case null:
				case CommInterfaceEnum.ProcomTcpIp:
				{
					NavigationService.RegisterViewWithRegion("ContentRegion", typeof(ConnectedMotorsView));
				}
				break;

				case CommInterfaceEnum.AldazaUsb:
				{
					NavigationService.RegisterViewWithRegion("ContentRegion", typeof(ConnectedAldazaDeviceView));
				}
				break;

				default:
				{
					NavigationService.RegisterViewWithRegion("ContentRegion", typeof(ConnectedFeigDeviceView));
				}
				break;
			}
		}
		#endregion
		#region Event handling

		private void HandelApplicationPanelVisibilityChanged (ApplicationPanelViewStateChangedEventArgs args)
		{
			// Only the three device views owned by this module are handled. Panel events for any
			// other view are ignored.
			if (args.ViewType != typeof (ConnectedMotorsView) &&
			    args.ViewType != typeof (ConnectedAldazaDeviceView) &&
			    args.ViewType != typeof (ConnectedFeigDeviceView))
			{
				return;
			}

			// A closed panel removes its view, and an opened one is added or, if present,
			// activated.
			if (args.IsClosed)
			{
				NavigationService.RemoveViewFromRegion("ContentRegion", args.ViewType, true);
			}
			else
			{
				NavigationService.AddViewToRegionOrActive("ContentRegion", args.ViewType);
			}
		}
		private void HandleCommInterfaceChangedEvent(CommunicationEventArgsBase args)
		{
			// Unlike OnInitialization, a missing interface here leaves whatever view is already
			// shown in place.
			if (ApplicationSettingsService.CommInterface == null)
			{
				return;
			}

			// Each case first removes the other two device views, so the region keeps only the
			// view for the new interface. A value outside these three cases leaves the region
			// unchanged.
			switch (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType)
			{
				case CommInterfaceEnum.ProcomTcpIp:
				{
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedAldazaDeviceView), true);
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedFeigDeviceView), true);

					NavigationService.AddViewToRegion("ContentRegion", typeof(ConnectedMotorsView));
				}
				break;

				case CommInterfaceEnum.AldazaUsb:
				{
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedMotorsView), true);
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedFeigDeviceView), true);
					
					NavigationService.AddViewToRegion("ContentRegion", typeof(ConnectedAldazaDeviceView));					
				}
				break;

				case CommInterfaceEnum.FeigTcpIp:
				{
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedMotorsView), true);
					NavigationService.RemoveViewFromRegion("ContentRegion", typeof(ConnectedAldazaDeviceView), true);
					
					NavigationService.AddViewToRegion("ContentRegion", typeof(ConnectedFeigDeviceView));
				}
				break;
			}
		}

		#endregion
	}
}
