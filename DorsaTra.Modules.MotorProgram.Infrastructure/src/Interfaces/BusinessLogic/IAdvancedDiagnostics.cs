/*
 * Provides motor diagnostics. It exposes the connected motor's identity and programming history,
 * runs cable, opto and run tests through an ICommManager passed in with each call, and records
 * test outcomes. Every method reports success as a Boolean, and the two raw reads return their
 * values through out parameters. A separate group of settable strings carries customer and
 * user-entered data for factory reset reports.
 */
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using System;
using System.Data;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{    
    public interface IAdvancedDiagnostics
    {
        #region properties

        String MotorType { get; set; }
        String MotorVoltage { get; }
        String Horsepower { get; }
        Boolean PassedOptoTest { get; set; }
        Boolean PassedCableTest { get; set; }
        String MotorSerialNumber { get; }
        String MotorManufacturingDate { get; }

        /// <summary>
        /// The programmed state comes back as a string, not a Boolean like IsMotorMemoryValid
        /// below.
        /// </summary>
        string IsMotorProgrammed { get; }

        bool IsMotorMemoryValid { get; }
        string SupportedModes { get; }
        string MotorProgrammedBy { get; }
        string ToolVerLastProgrammedMotor { get; }
        Boolean InvertComm { get; set; }
        /// <summary>
        /// The flag selects the output for internal licenses, and errors are returned as a DataView
        /// ready for grid binding.
        /// </summary>
        DataView GetMotorErrors(Boolean forInternalLicense);
        String GetProductionTrace(Boolean forInternalLicense);
        Boolean FatalErrorsPresent { get; }
        String MotorUserGivenIdentifier { get; set; }
        String MotorUserGivenDateCode { get; set; }

        #region properties for factory reset reporting

        String CustomerID { get; set; }
        String ControlGroup { get; set; }
        String AdditionalComments { get; set; }

        String UserEnteredSerialNumber { get; set; }
        String UserEnteredDateCode { get; set; }

        Boolean ReportUserEnteredSerialNumber { get; set; }

        #endregion properties for factory reset reporting

        #endregion properties

        #region methods

        Boolean RecordMotor(Boolean testSuccess, String testComments, String firmwareVersion);
        /// <summary>
        /// Records one test of the given type, with both that test's result and the motor's overall
        /// result.
        /// </summary>
        Boolean RecordTest(MotorTestType testType, Boolean testSuccess, Boolean overallMotorTestSuccess, String testComments);
        Boolean RefreshSerialNumber(ICommManager commManager);
        Boolean ProceedWithCurrentCable(IInteractivityService interactivityService);
        Boolean IsOffDelayPresent(ICommManager commManager);
        Boolean IsOnDelayPresent(ICommManager commManager);
        Boolean RunCableTest(ICommManager commManager);
        Boolean RunOptoTest(ICommManager commManager);
        Boolean RunMotor(ICommManager commManager);
        Boolean ReadSecondaryMemory();
        /// <summary>
        /// The Boolean tells whether the read worked, so check it before using the out value.
        /// </summary>
        Boolean ReadFlg1(out Byte flg1);
        Boolean ReadSpd1(out UInt16 spd1);

        Boolean PrepareMotorInfo();

        Boolean UpdateUserSerialNumber(String userEnteredSerialNumber);
        Boolean UpdateUserDateCode(String userEnteredDateCode);
        #endregion methods
    }
}
