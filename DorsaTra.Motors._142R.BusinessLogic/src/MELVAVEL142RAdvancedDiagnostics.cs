/*
 * Supplies this motor model's diagnostic values on top of AdvancedDiagnosticsBase, all read from
 * one UserMemory142R passed in at construction. The error report and the fatal-error flag both
 * read counters and a fault word from the secondary user memory, so ReadSecondaryMemory must fill
 * that memory first or they read stale data. The cable and opto tests query the comm manager
 * passed to them and apply a bit mask to both returned status bytes.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.Infrastructure;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using System;
using System.Data;

namespace DorsaTra.Motors._142R.BusinessLogic
{
    public class MELVAVEL142RAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        /// <summary>
        /// Kept as the model-specific type so that Flags1 and the SecondaryUserMemory counters can
        /// be read directly.
        /// </summary>
        private readonly UserMemory142R _userMemory;

        public MELVAVEL142RAdvancedDiagnostics(UserMemory142R userMemory, ICommManager commManager) : base(userMemory, commManager)
        {
            _userMemory = userMemory;
        }

        /// <summary>
        /// Shows the enum name with underscores turned into spaces, e.g. MELVAVEL_ENCLOSED_MOTOR_142R
        /// becomes "MELVAVEL ENCLOSED MOTOR 142R".
        /// </summary>
        public override string MotorType => ProductTypes.MELVAVEL_ENCLOSED_MOTOR_142R.ToString().Replace('_', ' ');

        /// <summary>
        /// "No" only when all bits of mask 7 are clear: Flags1 = 8 gives "No", while Flags1 = 2
        /// gives "Yes".
        /// </summary>
        public override string IsMotorProgrammed => (_userMemory.Flags1 & 7) == 0 ? "No" : "Yes";

        /// <summary>
        /// Returns false with no dialog when no interactivity service is given; otherwise it shows
        /// the notice, ignores the dialog result and always returns true.
        /// </summary>
        public override bool ProceedWithCurrentCable(IInteractivityService interactivityService)
        {
            if(interactivityService == null)
            {
                return false;
            }

            var msg = "NOTE: The connected motor is a 142R and, to complete a cable test of ALL the wires, it requires a special cable.  Given the fact " +
                     $"that most users' cable do not have the orange wire connected, the Advanced Diagnostics skips the testing of the orange wire.{Environment.NewLine}{Environment.NewLine}" +
                     $"Please be advised that there might be rare cases where the connectivity tests pass, yet the continuity of the orange wire is compromised!{Environment.NewLine}";

            _ = interactivityService.InfoDialog(msg, "Cable Test Info");
            return true;
        }

        /// <summary>
        /// Adds rows to the table built by the base class, with column 0 as the label and column 1
        /// as the value; the first row is added before the branch, so both branches fill it.
        /// </summary>
        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            var maintenanceData = base.GetMotorErrors(forInternalLicense).Table;
            // The fault word read here feeds both the internal UL fault decoding and the 1024 mask
            // test in the other branch.
            var fuelLevel = _userMemory.SecondaryUserMemory.WordValueAt("eeUL_fault");
            var newRow = maintenanceData.Rows.Add();

            if (forInternalLicense)
            {
                newRow[0] = "Out of Position count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalOutOfPositionEvents;

                newRow = maintenanceData.Rows.Add();
                newRow[0] = "Oscillator count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalOscillatorStopEvents;

                newRow = maintenanceData.Rows.Add();
                newRow[0] = "Lockout count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalULLockouts;

                newRow = maintenanceData.Rows.Add();
                newRow[0] = "UL faults";
                newRow[1] = string.Join(Environment.NewLine, new ULFaultDecoderBase().DecodeFaults(Convert.ToUInt32(fuelLevel)));

                newRow = maintenanceData.Rows.Add();
                newRow[0] = "Bad serial pkts";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalBadSerialPackets;
            }
            else
            {
                // ushort.Parse throws if a counter string isn't a whole number from 0 to 65535.
                var osciillatorCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalOscillatorStopEvents);
                var lockoutsCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                newRow[0] = "Controller internal errors";
                // A single true/false value: for example, oscillator 0 with lockouts 3 and fault
                // word 0 gives true, but the same values with a fault word of 0x0400 give false,
                // and a count of 0xFFFF never counts.
                newRow[1] = ((osciillatorCount > 0 && osciillatorCount != 0xFFFF) || (lockoutsCount > 0 && lockoutsCount != 0xFFFF && (fuelLevel & 1024) == 0));
            }

            return maintenanceData.AsDataView();
        }

        /// <summary>
        /// Uses the same rule as the non-internal row of GetMotorErrors; it is false when no user
        /// memory was supplied.
        /// </summary>
        public override bool FatalErrorsPresent
        {
            get
            {
                if (_userMemory == null)
                {
                    return false;
                }

                var osciillatorCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalOscillatorStopEvents);
                var lockoutsCount = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                var fuelLevel = _userMemory.SecondaryUserMemory.WordValueAt("eeUL_fault");
                return (osciillatorCount > 0 && osciillatorCount != UInt16.MaxValue)
                        || (lockoutsCount > 0 && lockoutsCount != UInt16.MaxValue && (fuelLevel & 1024) == 0);
            }
        }

        public override bool ReadSecondaryMemory()
        {
            // Reads 256 bytes of secondary user memory starting at zero and copies them into the
            // same range of the cached memory; on failure the cache is not changed.
            if(CommManager.ReadSecondaryUserMemory(0, 
                                                        0, 
                                                        256, 
                                                        out byte[] motorResponse))
            {
                _userMemory.SecondaryUserMemory.UpdateEE(motorResponse, 0, 256);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the comm manager passed as an argument, not the one given at construction; both
        /// bits of mask 192 must be set in each status byte.
        /// </summary>
        public override bool RunCableTest(ICommManager commManager)
        {
            if (commManager.RunCableTestBothDirections(out byte wireStatus, out byte controllerPinStatus) != CommManagerCode.OK)
            {
                return false;
            }

            return (wireStatus & 192) == 192 &&
                   (controllerPinStatus & 192) == 192;
        }

        public override bool RunOptoTest(ICommManager commManager)
        {
            if (commManager.RunOptoTest(out byte wireStatus, out byte controllerPinStatus, false) != CommManagerCode.OK)
            {
                return false;
            }

            // Both low bits (mask 3) must be set in each status byte, e.g. 0x07 passes and 0x02
            // fails.
            return (wireStatus & 3) == 3 &&
                   (controllerPinStatus & 3) == 3;
        }
    }
}
