/*
 * Adds this motor's details to the base advanced-diagnostics report. It keeps the
 * UserMemoryEonPlus passed to the base and reads flags, lockout and event counters and a fault
 * bitmap from it. GetMotorErrors extends the base error table with extra rows, more of them for an
 * internal license, and FatalErrorsPresent applies a similar lockout and fault-bitmap test.
 * ReadSecondaryMemory refreshes the secondary memory those values come from. Cable, opto and run
 * tests go through the ICommManager passed to each call.
 */
using System;
using System.Data;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.EonPlus.BusinessLogic
{
    public class EonPlusAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        private readonly UserMemoryEonPlus _userMemory;

        public EonPlusAdvancedDiagnostics(UserMemoryEonPlus userMemory, ICommManager commManager) :
            base(userMemory, commManager)
        {
            _userMemory = userMemory;
        }

        public override string MotorType => "Eon +";

        public override string IsMotorProgrammed
        {
            get
            {
                // Any set bit among the two low bits of Flags1 counts as programmed: 0x01, 0x02 or
                // 0x03 give Yes, while 0x04 or 0x00 give No.
                return (_userMemory.Flags1 & 0x3) == 0 ? "No" : "Yes";
            }
        }

        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            // Rows are appended to the table from the base method, writing column 0 as the label
            // and column 1 as the value.
            DataTable dt = base.GetMotorErrors(forInternalLicense).Table;

            // Read once here and used by both branches below.
            long faultsBitmap = _userMemory.SecondaryUserMemory.LongWordValueAt("eeUL_fault");

            DataRow shortRow = dt.Rows.Add();

            shortRow[0] = "Reverse Start Attempt Count";
            shortRow[1] = _userMemory.SecondaryUserMemory.ReverseStartAttemptCount;

            // This row is filled by whichever branch runs; the else branch puts its single summary
            // row here.
            shortRow = dt.Rows.Add();
            if (forInternalLicense)
            {
                shortRow[0] = "Out of Position Count";
                shortRow[1] = _userMemory.SecondaryUserMemory.TotalOutOfPositionEvents;

                shortRow = dt.Rows.Add();
                shortRow[0] = "Window Watch Shutdow Count";
                shortRow[1] = _userMemory.SecondaryUserMemory.TotalWindowWatchdogShutdownEvents;

                shortRow = dt.Rows.Add();
                shortRow[0] = "Lockout Count";
                shortRow[1] = _userMemory.SecondaryUserMemory.TotalULLockouts;

                shortRow = dt.Rows.Add();
                shortRow[0] = "UL Faults";
                // Convert.ToUInt32 throws OverflowException for a bitmap outside 0 to 0xFFFFFFFF;
                // the decoded fault names are joined one per line.
                shortRow[1] = string.Join(Environment.NewLine,
                    new ULFaultDecoderBase().DecodeFaults(Convert.ToUInt32(faultsBitmap)));

                shortRow = dt.Rows.Add();
                shortRow[0] = "Bad Serial Pkts";
                shortRow[1] = _userMemory.SecondaryUserMemory.TotalBadSerialPackets;

                shortRow = dt.Rows.Add();
                shortRow[0] = "Thermal Shock Count";
                shortRow[1] = _userMemory.SecondaryUserMemory.ThermalShockEvents;
                shortRow = dt.Rows.Add();
                shortRow[0] = "Open Phase Detect Count";
                shortRow[1] = _userMemory.SecondaryUserMemory.OpenPhaseDetectEvents;

            }
            else
            {
                // ushort.Parse throws if TotalULLockouts is not a number from 0 to 65535.
                ushort totalLockouts = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                shortRow[0] = "Controller internal errors";
                // Stores a boolean, not a count: true only when lockouts are nonzero and not
                // 0xFFFF, the bitmap is not 0xFFFFFFFF and bit 0x0400 is clear. With 3 lockouts
                // and bitmap 0x10 this is true; with bitmap 0x410 it is false.
                shortRow[1] = totalLockouts > 0
                    && totalLockouts != 0xFFFF
                    && faultsBitmap != 0xFFFFFFFF
                    && ((faultsBitmap & 0x0400) == 0);
            }

            return dt.AsDataView();
        }

        public override bool FatalErrorsPresent
        {
            get
            {
                // Without a user memory no fatal errors are reported.
                if (_userMemory != null)
                {
                    var totalLockouts = ushort.Parse(_userMemory.SecondaryUserMemory.TotalULLockouts);
                    long faultsBitmap = _userMemory.SecondaryUserMemory.LongWordValueAt("eeUL_fault");
                    // Example: 2 lockouts with bitmap 0x00000001 give true; a bitmap of 0xFFFFFFFF
                    // gives false whatever the lockout count.
                    return ((totalLockouts > 0)
                            && (totalLockouts != 0xFFFF)
                            && (faultsBitmap != 0xFFFFFFFF)
                            && ((faultsBitmap & 0x0400) == 0));
                }
                return false;
            }
        }

        public override bool ReadSecondaryMemory()
        {
            byte[] buffer;

            // On a failed read the method returns false before touching the stored secondary
            // memory; on success the 256 bytes from offset 0 of the buffer are loaded with
            // UpdateEE.
            if (!CommManager.ReadSecondaryUserMemory(0x00, 0, 0x100, out buffer)) return false;
            _userMemory.SecondaryUserMemory.UpdateEE(buffer, 0, 256);
            return true;
        }

        public override bool RunCableTest(ICommManager commManager)
        {
            byte cableBitmap;
            byte reserved;

            // A nonzero return code counts as failure; otherwise both bits of mask 0xC0 must be
            // set, so 0xC0 or 0xFF pass and 0x80 fails.
            if (commManager.RunCableTestBothDirections(out cableBitmap, out reserved) != 0)
                return false;

            return (cableBitmap & 0xC0) == 0xC0;
        }

        public override bool RunOptoTest(ICommManager commManager)
        {
            byte optoTestMask;
            byte reserved;

            // A nonzero return code fails the test; false is passed as the third argument.
            if (commManager.RunOptoTest(out optoTestMask, out reserved, false) != 0)
                return false;

            // All four bits in mask 0x87 must be set: 0x87 or 0xFF pass, 0x86 fails.
            return (optoTestMask & 0x87) == 0x87;
        }

        public override bool RunMotor(ICommManager commManager)
        {
            // Uses the commManager argument, not the CommManager held by the base class.
            return commManager.RunMotorV2();
        }
    }
}
