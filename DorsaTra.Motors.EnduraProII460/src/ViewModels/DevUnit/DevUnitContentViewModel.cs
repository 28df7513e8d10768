/*
 * Sets up the development-unit screen for this motor on top of the Ensite Air 460 version: it tags
 * the product type, builds the user memory map, and loads the shared metadata with the NoRun mode
 * taken out. It then picks the starting mode and derives the variable and discrete speed flags
 * from it, and finally hands the base-36 serial number from the user memory to the shared model
 * read by the unit test view.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Models.DevUnit;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Helpers;
using EnsiteNavigationService = DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit.DevUnitContentViewModel;

namespace DorsaTra.Motors.EnduraProII460.ViewModels.DevUnit
{
    public class DevUnitContentViewModel : EnsiteNavigationService
    {
        #region Global Variables

        /// <summary>
        /// Memory map for this motor, created once in the constructor; its serial number feeds the
        /// shared development unit model.
        /// </summary>
        protected UserMemoryEnduraProII460 _userMemory;

        #endregion

        #region Constructors

        public DevUnitContentViewModel(
            IAppLogger logger,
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
            IEnsiteAir460MotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(
                logger,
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
            // Set after the base constructor has run, so only work done after this point sees this
            // motor's product type.
            this.productType = ProductTypes.EnduraProII460;

            // Create user memory.
            this._userMemory = MemoryMapHelper.CreateUserMemory();

            this.MetadataConfigurations = configurationBusinessLogic.GetMetadataConfiguration() as EnsiteAir460MetadataConfiguration;

            // Remove NoRun from our collection of modes.
            this.MetadataConfigurations.Modes.Remove(this.MetadataConfigurations.Modes.Where(mode => mode.Value == "NoRun").FirstOrDefault());

            // The first mode flagged Selected wins; if none is flagged, the first remaining mode
            // is used, so with modes [Id 0, Id 1] and neither selected the screen starts on Id 0.
            this.SelectedMode = this.MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();
            if(this.SelectedMode == null)
            {
                this.SelectedMode = this.MetadataConfigurations.Modes.ElementAtOrDefault(0);
            }

            // Id 0 is the variable speed mode; for a selected mode with Id 1, variable speed is
            // false and discrete speed is true unless the base reports NoRun selected.
            this.IsVariableSpeedSelected = this.SelectedMode.Id == 0;
            this.IsDiscreteSpeedSelected = !this.IsVariableSpeedSelected && !this.IsNoRunSelected;

            // Ensite serial number is a number and base 36. So we must convert it and send it to UnitTestView.
            this.DevelopmentUnitAndAnalyzerSharedModel.SerialNumber = this._userMemory.SerialNumberAsBase36;
        }

        #endregion
    }
}
