/*
 * Prepares the development-unit screen for this motor on top of the shared 460-volt outdoor
 * screen. The constructor marks the product type, creates the user memory image and loads the
 * metadata. It then strips the operating modes this motor does not run from the mode list before
 * choosing the starting mode and frequency. The selected mode's Id decides which of the three
 * speed flags is set, and the serial number from the user memory is published to the model shared
 * with the analyzer. Mode selection has to follow the removals, or a mode no longer offered could
 * stay selected.
 */
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Models.DevUnit;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Motors.MELVAVEL142RII460.ViewModels.DevUnit
{
    public class DevUnitContentViewModel : DorsaTra.Motors.Outdoor460.ViewModels.DevUnit.DevUnitContentViewModel
    {
        #region Fields

        /// <summary>
        /// Memory image created in the constructor; its serial number feeds the shared model.
        /// </summary>
        protected UserMemoryMELVAVEL142RII460 _userMemory;

        #endregion

        #region Constructor

        public DevUnitContentViewModel(IAppLogger logger,
                                       ICommunicationService communicationService,
                                       IConfigurationBusinessLogic configurationBusinessLogic,
                                       INavigationService navigationService,
                                       IInteractivityService interactivityService,
                                       ICommManager commManager,
                                       ISharedVariablesService sharedVariableService,
                                       IApplicationSettingsServiceBase applicationSettingsService,
                                       IDevUnitDescriptor developmentUnitDescriptor,
                                       IMiscellaneous miscellaneous,
                                       IUserMemoryService userMemoryService,
                                       IHelpService helpService,
                                       IOutdoor460MotorProgramService motorProgramService,
                                       DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(logger,
                  communicationService,
                  configurationBusinessLogic,
                  navigationService,
                  interactivityService,
                  commManager,
                  sharedVariableService,
                  applicationSettingsService,
                  developmentUnitDescriptor,
                  miscellaneous,
                  userMemoryService,
                  helpService,
                  motorProgramService,
                  developmentUnitAndAnalyzerSharedModel)
        {
            productType = ProductTypes.MELVAVEL142R;

            // Create motor memory.
            _userMemory = MemoryMapHelper.CreateUserMemory();

            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Get the spinner (operating mode) items.

            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();

            // Each removal edits the Modes collection of the returned metadata in place, leaving
            // only the modes this motor offers in the spinner.
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "NoRun").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "Autoswitch").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "TSTAT").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "PWM_0_10V").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "Serial").FirstOrDefault());

            // Read again because the mode chosen before the removals may have been one of the
            // removed entries.
            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();

            // When no remaining mode is marked Selected, the first remaining one is used.
            if (SelectedMode == null)
                SelectedMode = MetadataConfigurations.Modes.ElementAtOrDefault(0);

            // Unlike the mode, the frequency has no fallback, so SelectedFrequency is null when no
            // frequency is marked Selected.
            SelectedFrequency = MetadataConfigurations.Frequencies.Where(frequency => frequency.Selected).FirstOrDefault();

            // Id 0 sets variable speed and Id 5 sets no-run; any other Id sets discrete speed, so
            // a mode with Id 2 gives false, false, true.
            IsVariableSpeedSelected = SelectedMode.Id == 0;
            IsNoRunSelected         = SelectedMode.Id == 5;
            IsDiscreteSpeedSelected = !IsVariableSpeedSelected && !IsNoRunSelected;

            // The serial number is passed on in its base 36 text form.
            DevelopmentUnitAndAnalyzerSharedModel.SerialNumber = _userMemory.SerialNumberAsBase36;
        }

        #endregion
    }
}
