/*
 * Ties the general motor program service to the MELVAVEL 30 user memory and secondary user memory
 * types, so the base logic reads and writes memory laid out for this controller. The class adds no
 * state of its own: its constructor passes every service it receives straight to the base. It
 * overrides only the two validity checks, and both return false whatever path or program name they
 * are given.
 */
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;


namespace DorsaTra.Motors.MELVAVEL30.BusinessLogic
{
    public class MELVAVEL30MotorProgramService : MotorProgramService<UserMemoryMELVAVEL30, SecondaryUserMemoryMELVAVEL30>
    {
        #region Constructor

        /// <summary>
        /// All eleven dependencies go to the base constructor unchanged and in the same order.
        /// </summary>
        public MELVAVEL30MotorProgramService(IApplicationSettingsService applicationSettingService, IApplicationRepository applicationRepository, 
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IAppLogger logger, 
            ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService) : 
            base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService)
        {
        }

        /// <summary>
        /// The path is never examined, so every application is reported as not valid.
        /// </summary>
        public override bool ApplicationIsValid(string applicationPathPath) { return false; }
        /// <summary>
        /// Neither the path nor the program name is used, so every program is reported as not
        /// valid.
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName) { return false; }

        #endregion

    }
}
