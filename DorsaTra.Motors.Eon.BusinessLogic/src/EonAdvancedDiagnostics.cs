/*
 * Supplies the Eon answers for the shared diagnostics base: whether the motor is programmed, a
 * cable warning the technician must confirm, extra error-counter rows, a fatal-fault check, and
 * pass or fail results for the cable, opto and run tests. All counters and the fault word come
 * from the secondary user memory held in _userMemory. ReadSecondaryMemory must fill that memory
 * before GetMotorErrors or FatalErrorsPresent can give current values. The test methods use the
 * comm manager passed to them, while the memory read uses the one given to the base at
 * construction.
 */
using System;
using System.Data;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;

namespace DorsaTra.Motors.Eon.BusinessLogic
{
    public class EonAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        /// <summary>
        /// Kept as the Eon type so that Flags1 and SecondaryUserMemory can be reached; it is the
        /// same object passed to the base constructor.
        /// </summary>
        private readonly UserMemoryEon _userMemory;
        public EonAdvancedDiagnostics(UserMemoryEon userMemory, ICommManager commManager) : base(userMemory, commManager)
        {
            _userMemory = userMemory;
        }

        public override string MotorType => "Eon";

        public override string IsMotorProgrammed
        {
            get
            {
                // Either of the two low bits of Flags1 counts as programmed: Flags1 = 0x04 gives 0
                // and "No", while 0x02 or 0x01 gives "Yes".
                return ((_userMemory.Flags1 & 3) == 0) ? "No" : "Yes";
            }
        }

        /// <summary>
        /// determines if the current cable should be used to test the eon motor.
        /// </summary>
        public override bool ProceedWithCurrentCable(IInteractivityService interactivityService)
        {
            // With no service to show the dialog, the answer is "do not proceed".
            if (interactivityService == null)
            {
                return false;
            }

            string message = "The EON motor requires a special 15-pin cable (part #8794707LR, MELVAVEL Motor Accessories Catalog) for performing cable and opto tests.  If such tests are performed using the regular 16-pin cable, the tests will fail." + Environment.NewLine + Environment.NewLine + 
                 "Click 'Yes' to continue running with the existing table." + Environment.NewLine + "Click 'No' to abort the current test and change the cable." + Environment.NewLine;
            // The technician's Yes or No in the dialog becomes the return value.
            return interactivityService.ConfirmationDialog(message, "Do you with to continue with the current cable?");
        }

        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            // Starts from the table built by the base class and appends Eon rows to it, so column
            // 0 holds a label and column 1 holds a value.
            var table = base.GetMotorErrors(forInternalLicense).Table;

            // The fault word is read once and used both by the decoded list and by the
            // internal-errors check.
            long ul_fault = _userMemory.SecondaryUserMemory.LongWordValueAt("eeUL_fault");

            //Eon Specific data
            var row = table.Rows.Add();
            row[0] = "Reverse Start Attempt Count";
            row[1] = _userMemory.SecondaryUserMemory.ReverseStartAttemptCount;

            // This row is added before the branch and filled by whichever branch runs, so each
            // path adds no empty row.
            row = table.Rows.Add();

            if (forInternalLicense)
            {

                row[0] = "Out of Position Count";
                row[1] = _userMemory.SecondaryUserMemory.TotalOutOfPositionEvents;

                row = table.Rows.Add();
                row[0] = "Window Watch Shutdow Count";
                row[1] = _userMemory.SecondaryUserMemory.TotalWindowWatchdogShutdownEvents;

                row = table.Rows.Add();
                row[0] = "Lockout Count";
                row[1] = _userMemory.SecondaryUserMemory.TotalULLockouts;

                row = table.Rows.Add();
                row[0] = "UL Faults";
                // Convert.ToUInt32 throws OverflowException if the long is negative or above
                // uint.MaxValue; otherwise the decoder's lines are joined into one cell.
                row[1] = string.Join(Environment.NewLine, new ULFaultDecoderBase().DecodeFaults(Convert.ToUInt32(ul_fault)));

                row = table.Rows.Add();
                row[0] = "Bad Serial Pkts";
                row[1] = _userMemory.SecondaryUserMemory.TotalBadSerialPackets;

                row = table.Rows.Add();
                row[0] = "Thermal Shock Count";
                row[1] = _userMemory.SecondaryUserMemory.ThermalShockEvents;

                row = table.Rows.Add();
                row[0] = "Open Phase Detect Count";
                row[1] = _userMemory.SecondaryUserMemory.OpenPhaseDetectEvents;
            }
            else
            {
                // ushort.Parse throws if the stored lockout text is not a whole number from 0 to
                // 65535.
                ushort ul_lockCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);

                row[0] = "Controller internal errors";
                // Non-internal users see one true or false row: true only with at least one
                // lockout, a count not equal to 0xffff, a fault word not all ones, and bit 0x400
                // of it clear.
                row[1] = (ul_lockCount > 0 && ul_lockCount != 0xffff && ul_fault != 0xffffffff && ((ul_fault & 0x400) == 0) );

            }

            return table.AsDataView();
        }

        public override bool FatalErrorsPresent
        {
            get
            {
                if (_userMemory != null)
                {
                    // Only _userMemory is checked for null; a null SecondaryUserMemory or
                    // unparsable lockout text throws here.
                    ushort ul_lockCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                    long ul_fault = _userMemory.SecondaryUserMemory.LongWordValueAt("eeUL_fault");

                    // Example: lockout text "3" with fault word 0 gives true; the same count with
                    // fault word 0x400 gives false, as does a count of 0.
                    return ul_lockCount > 0 && ul_lockCount != 0xffff && ul_fault != 0xffffffff && ((ul_fault & 0x400) == 0);
                }
                return false;
            }
        }

        public override bool ReadSecondaryMemory()
        {
            byte[] userMemory;

            // Reads 256 bytes from address 0 of the secondary memory through the base CommManager.
            bool isSuccessful = CommManager.ReadSecondaryUserMemory(0, 0, 256, out userMemory);

            if (isSuccessful)
            {
                // The buffer is copied into the model only on success; on failure the earlier
                // contents stay and false is returned.
                _userMemory.SecondaryUserMemory.UpdateEE(userMemory, 0, 256);
                return true;
            }

            return false;
        }

        public override bool RunCableTest(ICommManager commManager)
        {
            byte button1State;
            byte button2State;

            CommManagerCode commManagerCode = commManager.RunCableTestBothDirections(out button1State, out button2State);

            if (commManagerCode != CommManagerCode.Success)
            {
                return false;
            }

            // Both bytes must equal 0xf0; a failed command returns false before the states are
            // looked at.
            return (button1State == 0xf0 && button2State == 0xf0);
        }

        public override bool RunOptoTest(ICommManager commManager)
        {
            byte button1State;
            byte button2State;

            CommManagerCode commManagerCode = commManager.RunOptoTestV2(out button1State, out button2State);

            if (commManagerCode != CommManagerCode.Success)
            {
                return false;
            }

            // Passes only when both returned bytes are 0xff.
            return (button1State == 0xff && button2State == 0xff);
        }

        public override bool RunMotor(ICommManager commManager)
        {
            // Simply returns the comm manager's run result.
            return commManager.RunMotorV2();
        }
    }
}
