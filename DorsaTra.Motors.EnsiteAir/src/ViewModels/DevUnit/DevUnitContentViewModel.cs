/*
 * Specializes the shared Ensite development-unit screen for the Ensite Air motor. Every injected
 * service goes straight to the base view model, and the constructor then overwrites four pieces of
 * inherited state. The product type, user memory, metadata configuration and selected mode are
 * assigned only after the base constructor has run. Logic that ran during base construction
 * therefore saw whatever the base set, and everything afterwards sees the Air values. The mode
 * lookup reads the metadata assigned just before it, so those two steps must keep their order.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Models.DevUnit;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Helpers;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Motors.EnsiteAir.ViewModels.DevUnit
{
    /// <summary>
    /// View model of the development unit.
    /// </summary>
    public class DevUnitContentViewModel : Ensite.ViewModels.DevUnit.DevUnitContentViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DevUnitContentViewModel"/> class.
        /// </summary>
        /// <param name="logger">Instance of the module logger.</param>
        /// <param name="communicationService">Instance of the communication service.</param>
        /// <param name="configurationBusinessLogic">Instance of the configuration business logic.</param>
        /// <param name="navigationService">Instance of the navigation service.</param>
        /// <param name="interactivityService">Instance of the interactivity service.</param>
        /// <param name="commManager">Instance of the communication manager.</param>
        /// <param name="sharedVariableService">Instance of the shared variables service.</param>
        /// <param name="applicationSettingsService">Instance of the application settings service.</param>
        /// <param name="developmentUnitDescriptor">Instance of the development unit description.</param>
        /// <param name="miscellaneous">Instance of the single use utility functions.</param>
        /// <param name="userMemoryService">Instance of the user memory service.</param>
        /// <param name="helpService">Instance of the help service.</param>
        /// <param name="motorProgramService">Instance of the motor program service.</param>
        /// <param name="developmentUnitAndAnalyzerSharedModel">Instance of the development unit and analyzer shared model.</param>
        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService,
            IInteractivityService interactivityService, ICommManager commManager,
            ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor developmentUnitDescriptor, IMiscellaneous miscellaneous,
            IUserMemoryService userMemoryService, IHelpService helpService, IEnsiteMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            : base(logger, communicationService, configurationBusinessLogic, navigationService, interactivityService,
                commManager, sharedVariableService, applicationSettingsService, developmentUnitDescriptor,
                miscellaneous, userMemoryService, helpService, motorProgramService, developmentUnitAndAnalyzerSharedModel)
        {
            // Marks this screen as serving the Ensite Air product type, replacing whatever value
            // the base constructor left in the inherited field.
            productType = ProductTypes.EnsiteAirMotor;

            // Replaces the inherited user memory with the one returned by
            // MemoryMapHelper.CreateUserMemory, so later work on _userMemory uses the Ensite Air
            // layout.
            _userMemory = MemoryMapHelper.CreateUserMemory();
            // The business logic returns a general metadata configuration, and this cast throws
            // InvalidCastException unless it is an EnsiteMetadataConfiguration. The view model can
            // therefore only be built with business logic that produces Ensite metadata.
            MetadataConfigurations = (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            // Takes the first mode whose Selected flag is set, in the order of the Modes list. If
            // no mode is selected, SelectedMode becomes null, and any further selected modes are
            // ignored. For example, with A unselected and both B and C selected, B is chosen.
            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected)
                .FirstOrDefault();
        }

        #endregion
    }
}
