/*
 * Drives the toolbar buttons that create a new program from the application list for this motor
 * family. The constructor checks its services and sets the starting button state from whether this
 * motor type may create applications and holds both five- and nine-speed licences. It then
 * subscribes to the event that says which motor types the view currently supports. That event sets
 * isMotorSupoported, and while it is set each change of SelectedModel recomputes CanExecuteNew and
 * IsMultiSpeedsSupported. The three commands all publish a NewProgramEvent carrying the selected
 * motor type or application and a speed count of five, nine or one read from the application.
 */
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using System;
using System.Linq;

namespace DorsaTra.Motors.MPT51.ViewModels.ApplicationListToolBarButtons
{
   public class ApplicationListToolBarButtonsViewModel : ViewModelBase, IOrder, IApplicationListSelection
   {
      #region Fields

      /// <summary>
      /// Speed counts passed with a new program: five or nine discrete speeds.
      /// </summary>
      private const int FIVE_SPEEDS_VALUE = 5;
      private const int NINE_SPEEDS_VALUE = 9;

      // Motor-related
      private readonly ILicenseProvider _licenseProvider;
      private readonly ICommunicationService _communicationService;
      private readonly IMPT51MotorProgramService _motorService;
      private readonly ISharedVariablesService _sharedVariablesService;
      /// <summary>
      /// Current application list item; the code handles MotorType, MotorApplicationInformation and
      /// MotorProgramInformation.
      /// </summary>
      private object _selectedModel;
      private bool _isMultiSpeedsSupported;
      private bool _canExecuteNewMultiSpds;

      // Commands
      private Command _addNewCommand;
      private Command _addNewFiveSpdcommand;
      private Command _addNewNineSpdcommand;
      /// <summary>
      /// True while the latest supported-motor event names this motor family; otherwise selection
      /// changes leave the button state alone.
      /// </summary>
      public bool isMotorSupoported { get; set; }
      #endregion

      #region Constructor

      /// <summary>
      /// Each missing service raises a NullReferenceException naming the parameter.
      /// </summary>
      public ApplicationListToolBarButtonsViewModel(ILicenseProvider licenseProvider, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IMPT51MotorProgramService motorService)
      {
         // Motor-related 
         if (licenseProvider == null)
            throw new NullReferenceException(nameof(licenseProvider));
         if (communicationService == null)
            throw new NullReferenceException(nameof(communicationService));
         if (motorService == null)
            throw new NullReferenceException(nameof(motorService));
         _communicationService = communicationService;
         _licenseProvider = licenseProvider;
         _motorService = motorService;

         if (sharedVariablesService == null)
            throw new NullReferenceException(nameof(sharedVariablesService));
         _sharedVariablesService = sharedVariablesService;

         // The multi-speed buttons need both licences for this motor type; a type outside the
         // creation list also disables the plain New button.
         if (_sharedVariablesService.ApplicationCreationSupported.Contains((ProductTypes)_motorService.MotorTypeId))
         {
            IsMultiSpeedsSupported = _licenseProvider.IsNineSpeedModeSupported((ProductTypes)_motorService.MotorTypeId) &&
                                     _licenseProvider.IsFiveSpeedModeSupported((ProductTypes)_motorService.MotorTypeId);
         }
         else
         {
            CanExecuteNew = false;
            IsMultiSpeedsSupported = false;
         }

         _communicationService.SubscribeToEvent<AppearanceMotorTypeChangedEvent, AppearanceMotorTypeEventArgs>(ChangeSupportedMotorViewAppearance);
      }

      #endregion

      #region Properties

      public object SelectedModel
      {
         get { return _selectedModel; }
         set
         {
            SetProperty(ref _selectedModel, value);
            if (isMotorSupoported)
            {
               OnApplicationListSelectedItemChanged();
            }
         }
      }

      public bool IsMultiSpeedsSupported
      {
         get { return _isMultiSpeedsSupported; }
         set { SetProperty(ref _isMultiSpeedsSupported, value); }
      }

      #endregion

      #region Command Properties

      /// <summary>
      /// Defaults to true, so New starts enabled unless the constructor or a later update turns it
      /// off.
      /// </summary>
      private bool _canExecuteNew = true;

      public bool CanExecuteNew
      {
         get { return _canExecuteNew; }
         set { SetProperty(ref _canExecuteNew, value); }
      }

      public bool CanExecuteNewMultiSpds
      {
         get { return _canExecuteNewMultiSpds; }
         set { SetProperty(ref _canExecuteNewMultiSpds, value); }
      }

      #endregion

      /// <summary>
      /// Fixed at -1 for ordering through IOrder.
      /// </summary>
      public float OrderIndex => -1;

      #region Commands
      /// <summary>
      /// Created on first read, and it can run only while CanExecuteNew is true.
      /// </summary>
      public Command AddNewCommand
      {
         get
         {
            return _addNewCommand ??
                   (_addNewCommand = new Command(OnAddNewExecute, () => CanExecuteNew));
         }
         set
         {
            _addNewCommand = value;
         }
      }

      /// <summary>
      /// The five- and nine-speed commands share OnAddNewCanExecute, so they are gated by
      /// CanExecuteNew, not by IsMultiSpeedsSupported.
      /// </summary>
      public Command AddNewFiveSpdcommand
      {
         get
         {
            return _addNewFiveSpdcommand ??
                   (_addNewFiveSpdcommand = new Command(OnAddNewFiveSpdExecute, OnAddNewCanExecute));
         }
         set
         {
            _addNewFiveSpdcommand = value;
         }
      }

      public Command AddNewNineSpdcommand
      {
         get
         {
            return _addNewNineSpdcommand ??
                   (_addNewNineSpdcommand = new Command(OnAddNewNineSpdExecute, OnAddNewCanExecute));
         }
         set
         {
            _addNewNineSpdcommand = value;
         }
      }

      public bool OnAddNewCanExecute()
      {
         return CanExecuteNew;
      }

      /// <summary>
      /// A motor type gets nine speeds when the nine-speed licence is present for this motor
      /// family, and five otherwise. An application's speed count comes from its file through
      /// GetApplicationSpeed; any other selection, or none, publishes nothing.
      /// </summary>
      public void OnAddNewExecute()
      {
         int applicationMaxDescritSpeed = 0;

         if (_selectedModel is MotorType)
         {
            applicationMaxDescritSpeed = _licenseProvider.IsNineSpeedModeSupported(ProductTypes.MPT51) ? NINE_SPEEDS_VALUE : FIVE_SPEEDS_VALUE;
         }
         else if (_selectedModel is MotorApplicationInformation)
         {
            applicationMaxDescritSpeed = (int)_motorService.GetApplicationSpeed((_selectedModel as MotorApplicationInformation).FilePath).Value;
         }
         PublishEventNewProgramEvent(applicationMaxDescritSpeed);
      }

      public void OnAddNewFiveSpdExecute()
      {
         PublishEventNewProgramEvent(FIVE_SPEEDS_VALUE);
      }

      public void OnAddNewNineSpdExecute()
      {
         PublishEventNewProgramEvent(NINE_SPEEDS_VALUE);
      }

      /// <summary>
      /// Publishes only for a selected motor type or application; a selected program or no
      /// selection publishes nothing.
      /// </summary>
      public void PublishEventNewProgramEvent(int maxDescritSpeedCount)
      {
         if (_selectedModel is MotorType)
            _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs((MotorType)_selectedModel, maxDescritSpeedCount));

         else if (_selectedModel is MotorApplicationInformation)
            _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs((MotorApplicationInformation)_selectedModel, maxDescritSpeedCount));
      }

      #endregion

      /// <summary>
      /// Selecting a program disables both New and multi-speed; any other selection enables New
      /// when this motor type may create applications (as in the constructor), and enables
      /// multi-speed only for a motor type with both licences for this motor family.
      /// </summary>
      private void OnApplicationListSelectedItemChanged()
      {
         if (_selectedModel is MotorProgramInformation)
         {
            CanExecuteNew = false;
            IsMultiSpeedsSupported = false;
         }
         else
         {
            if (_selectedModel is MotorType && _licenseProvider.IsNineSpeedModeSupported(ProductTypes.MPT51) && _licenseProvider.IsFiveSpeedModeSupported(ProductTypes.MPT51))
            {
               IsMultiSpeedsSupported = true;
            }
            else
            {
               IsMultiSpeedsSupported = false;
            }
            CanExecuteNew = _sharedVariablesService.ApplicationCreationSupported.Contains((ProductTypes)_motorService.MotorTypeId);
         }

         AddNewCommand.RaiseCanExecuteChanged();
      }

      /// <summary>
      /// Null args or a null list count as not supported. When the list holds this motor family's
      /// description text, the flag is set and the button state is recomputed from the current
      /// selection; otherwise both flags are turned off. All three commands then re-query whether
      /// they can run.
      /// </summary>
      private void ChangeSupportedMotorViewAppearance(AppearanceMotorTypeEventArgs args)
      {
         if (args?.SupportedMotorTypesToBeView?.Any(supportedMotor => supportedMotor == EnumUtils<ProductTypes>.GetDescription(ProductTypes.MPT51)) ?? false)
         {
            isMotorSupoported = true;
            OnApplicationListSelectedItemChanged();
         }
         else
         {
            isMotorSupoported = false;
            CanExecuteNew = false;
            IsMultiSpeedsSupported = false;
         }

         AddNewCommand.RaiseCanExecuteChanged();
         AddNewFiveSpdcommand.RaiseCanExecuteChanged();
         AddNewNineSpdcommand.RaiseCanExecuteChanged();
      }
   }
}
