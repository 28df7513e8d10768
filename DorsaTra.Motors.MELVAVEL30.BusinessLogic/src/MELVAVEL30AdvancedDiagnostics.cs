/*
 * Builds the MELVAVEL 30 diagnostics report and health checks from the cached user memory and its
 * secondary block, and runs hardware tests over the serial link. ReadSecondaryMemory fills the
 * secondary block from the motor; the error report and FatalErrorsPresent then read counters and
 * the fault word from that block, so they reflect whatever was last read. The cable and opto tests
 * need no memory: they use the comm manager passed in and turn the raw response bytes into a pass
 * or fail.
 */
using System;
using System.Data;
using System.Linq;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Common;

namespace DorsaTra.Motors.MELVAVEL30.BusinessLogic
{
    public class MELVAVEL30AdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        #region Private Members

        /// <summary>
        /// Same object handed to the base constructor, kept here with its MELVAVEL 30 type so the
        /// secondary memory counters can be reached without casting.
        /// </summary>
        readonly UserMemoryMELVAVEL30 _userMemory;
        #endregion
        #region Constructor
        public MELVAVEL30AdvancedDiagnostics(UserMemoryMELVAVEL30 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
            _userMemory = userMemory;
        }
        #endregion
        #region Public Methods

        /// <see cref="AdvancedDiagnosticsBase.MotorType" />
        public override string MotorType => ProductTypes.MELVAVEL_30.ToString().Replace("_", " ");

        /// <see cref="AdvancedDiagnosticsBase.IsMotorProgrammed" />
        public override string IsMotorProgrammed => (Convert.ToInt32(_userMemory.Flags1) & 7) == 0 ? "No" : "Yes";

        /// <see cref="AdvancedDiagnosticsBase.GetMotorErrors" />
        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            // Rows are appended to the table built by the base report, so the base rows come
            // first.
            DataTable report = base.GetMotorErrors(forInternalLicense).Table;
            var faults = _userMemory.SecondaryUserMemory.WordValueAt("eeUL_fault");
            // This first row is filled in by either branch: the out-of-position count for the
            // internal report, or the single internal-errors row otherwise.
            var newRow = report.Rows.Add();
            if (forInternalLicense)
            {
                newRow[0] = "Out of Position count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalOutOfPositionEvents;

                newRow = report.Rows.Add();
                newRow[0] = "Oscillator count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalOscillatorStopEvents;

                newRow = report.Rows.Add();
                newRow[0] = "Lockout count";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalULLockouts;
                newRow = report.Rows.Add();
                newRow[0] = "UL faults";
                // Each decoded fault of the word goes on its own line within one cell.
                newRow[1] = string.Join(Environment.NewLine,
                    new ULFaultDecoderBase().DecodeFaults(Convert.ToUInt32(faults)));
                newRow = report.Rows.Add();
                newRow[0] = "Bad serial pkts";
                newRow[1] = _userMemory.SecondaryUserMemory.TotalBadSerialPackets;
            }
            else
            {
                // ushort.Parse throws if the counter text is not a number from 0 to 65535.
                var LOCKOUT = ushort.Parse(_userMemory.SecondaryUserMemory.TotalOscillatorStopEvents);
                var OSCILLATOR_HAS_STOPPED = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);

                newRow[0] = "Controller internal errors";
                // The cell holds a boolean rather than a count; a counter of 0 or 0xFFFF does not
                // count toward it, and bit 10 (mask 1024) of the fault word is tested as well.
                newRow[1] = ((LOCKOUT > 0 && LOCKOUT != 0xFFFF)
                                        || (OSCILLATOR_HAS_STOPPED > 0 && OSCILLATOR_HAS_STOPPED != 0xFFFF)
                                        && (faults & (1 << 10)) == 0);
            }
            return report.AsDataView();
        }

        /// <see cref="AdvancedDiagnosticsBase.FatalErrorsPresent" />
        public override bool FatalErrorsPresent
        {
            get
            {
                // Without user memory there is nothing to check, so no fatal error is reported.
                if (_userMemory != null)
                {
                    var LOCKOUT = ushort.Parse(_userMemory.SecondaryUserMemory.TotalOscillatorStopEvents);
                    var OSCILLATOR_HAS_STOPPED = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                    var faults = _userMemory.SecondaryUserMemory.WordValueAt("eeUL_fault");
                    return ((LOCKOUT > 0 && LOCKOUT != 0xFFFF)
                           || (OSCILLATOR_HAS_STOPPED > 0 && OSCILLATOR_HAS_STOPPED != 0xFFFF)
                           && (faults & (1 << 10)) == 0);
                }
                return false;
            }
        }
        /// <see cref="AdvancedDiagnosticsBase.ReadSecondaryMemory" />
        public override bool ReadSecondaryMemory()
        {
            byte[] dataRead;
            // Requests 0x100 (256) bytes starting at address 0; on failure the cached secondary
            // memory stays as it was.
            if (CommManager.ReadSecondaryUserMemory(0x00, 0x00, 0x100, out dataRead))
            {
                _userMemory.SecondaryUserMemory.UpdateEE(dataRead, 0, 0x100);
                return true;
            }
            return false;
        }
        public override bool RunCableTest(ICommManager commManager)
        {
            byte testResponse;
            // Any result other than SUCCESS counts as a failed test, and the response byte is not
            // examined.
            if (commManager.RunCableTestPositiveDirection(out testResponse) != CommManagerCode.SUCCESS) return false;
            return (testResponse & MelvavelTestCableResp.Pass) > 0;
        }

        public override bool RunOptoTest(ICommManager commManager)
        {
            byte CW, CCW;
            if (commManager.RunOptoTest(out CW, out CCW, invertComm: false) != CommManagerCode.SUCCESS) return false;
            // The test runs with interactivity turned off, and both the clockwise and
            // counter-clockwise bytes must have the pass bit set; one failing direction fails the
            // whole test.
            return ((CW & MelvavelTestCableResp.Pass) > 0) && ((CCW & MelvavelTestCableResp.Pass) > 0);
        }

        #endregion

    }
}
