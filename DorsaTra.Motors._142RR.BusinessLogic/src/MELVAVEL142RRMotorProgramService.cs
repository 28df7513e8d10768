/*
 * Motor program service of the MELVAVEL142RR motor (product type 42), as the 142RR module
 * registers it for I142RRMotorProgramService, IMotorProgramService and IMotorPWMSupport: fixes the
 * motor type, the secondary memory mapping file (vEE_MPT42 / sEE_Type4_142RR) and the three
 * checksummed memory sections, builds UserMemory142RR images and MELVAVEL142RRConfigurationModels,
 * and lists the stored programs of this motor type. The PWM test members come from the base service.
 */
using System;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Infrastructure.Business_logic;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MemoryMapHelper = DorsaTra.Motors._142RR.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors._142RR.BusinessLogic
{
    public class MELVAVEL142RRMotorProgramService : MotorProgramService<UserMemory142RR, SecondaryUserMemory142RR>, I142RRMotorProgramService, IMotorPWMSupport
    {
        public MELVAVEL142RRMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger,
                serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // The base constructor has already run when these assignments happen, so code in that
            // constructor cannot see the values set here. MotorTypeId must follow MotorProductType
            // because it is that value's integer form.
            MotorProductType = Infrastructure.Constants.MotorTypeIdentifier;
            MotorTypeId = (int)MotorProductType;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT42_sEE_Type4_142RR_Def.bin1";
            // This array replaces any MemorySections value the base constructor set, and lists the
            // three sections in user, secondary, third order.
            MemorySections = new[]
                                 {
                                     MemorySectionNumber.User_Memory_Section,
                                     MemorySectionNumber.Secondary_User_Memory_Section,
                                     MemorySectionNumber.Third_User_Memory_Section,
                                 };
        }

        /// <summary>
        /// The MemoryMapHelper alias in the using list points to the 142RR infrastructure helper,
        /// so the image is built with that helper and not with a helper of the same name in another
        /// namespace.
        /// </summary>
        public override UserMemory CreateUserMemory(byte[] memoryData) => MemoryMapHelper.CreateUserMemory(memoryData);

        /// <summary>
        /// The as cast gives null when the memory is not a UserMemory142RR, and that null is passed
        /// on to the configuration model constructor.
        /// </summary>
        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory) =>
            new MELVAVEL142RRConfigurationModel(userMemory as UserMemory142RR);

        /// <summary>
        /// Found programs are appended to args.MotorPrograms. configurationModelFilter is never
        /// read or changed and is returned as it came in, so a caller that stores the result keeps
        /// its previous model.
        /// </summary>
        public MELVAVEL142RRConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MELVAVEL142RRConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                // Calls the base overload that takes a ProgramFilterModel, copying only the
                // application name, motor type id and program status from the event arguments.
                var motorPrograms = FilterPrograms(new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus
                });

                // A null result makes the comparison false, so nothing is added on null or on an
                // empty list.
                if (motorPrograms?.Count > 0)
                {
                    // A null args.MotorPrograms throws here, and the catch below logs it.
                    args.MotorPrograms.AddRange(motorPrograms);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller still gets
                // configurationModelFilter back, and any programs already added stay in the list.
                Logger.Error(LogTypes.Exception, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, ex.Message, ex);
            }

            return configurationModelFilter;
        }
    }
}
