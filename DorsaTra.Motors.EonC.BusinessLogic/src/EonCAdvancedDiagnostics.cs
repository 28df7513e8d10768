/*
 * Reports the state of an EonC motor controller for the diagnostics screens from two copies of its
 * stored memory. The secondary copy is used whenever its first checksum is valid, and the primary
 * user memory, often through the base class, is the fallback. PrepareMotorInfo fills these copies,
 * and the read-only properties report whatever it last loaded. The opto and cable tests instead
 * query the test box directly and judge the returned status bytes by fixed bit masks.
 */
using System.Data;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.EonC.BusinessLogic
{
    public class EonCAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        /// <summary>
        /// The base memory seen as the EonC type; the as-cast yields null for any other memory
        /// type, which the null checks below guard against.
        /// </summary>
        private UserMemoryEonC UserMem => UserMemory as UserMemoryEonC;

        public EonCAdvancedDiagnostics(UserMemoryEonC userMemory, ICommManager commManager) : base(userMemory, commManager)
        {
            // Set once here so that every opto test for this motor hands the same InvertComm value
            // to the comm manager.
            InvertComm = true;
        }

        /// <summary>
        /// The enum name, with underscores turned into spaces for display.
        /// </summary>
        public override string MotorType => ProductTypes.EONC.ToString().Replace('_', ' ');

        public override bool RunOptoTest(ICommManager commManager)
        {
            byte statusTap1;
            byte statusTap2;

            if (commManager.RunOptoTest(out statusTap1, out statusTap2, InvertComm) != CommManagerCode.Success)
                return false;

            // Both taps must have bits 0 and 7 set (mask 0x81). For example 0x81 or 0xFF passes
            // and 0x80 fails. A failed comm call also counts as a failed test.
            return ((statusTap1 & 0x81) == 0x81) &&
                   ((statusTap2 & 0x81) == 0x81);
        }

        public override string IsMotorProgrammed
        {
            get
            {
                if (UserMemory == null)
                    return "not read";

                // The low two bits of Flags1 are the PWM and Discrete enables that SupportedModes
                // reads, so a motor with neither bit set counts as unprogrammed. The secondary
                // copy decides whenever its first checksum holds.
                if (UserMemory.SecondaryUserMemory.Checksum0_OK())
                {
                    if (0x00 == (UserMemory.SecondaryUserMemory.Flags1 & 0x03))
                        return "No";
                    return "Yes";
                }

                if (0x00 == (UserMemory.Flags1 & 0x03))
                    return "No";
                return "Yes";
            }
        }

        /// <summary>
        /// Reads from offset zero through the end of the word-sized eeTB_ver_rev field. For
        /// example, if that field sits at 0x40, the read is 0x42 bytes.
        /// </summary>
        public override bool ReadSecondaryMemory()
        {
            // Read the TB_ver_rev field to see if the tool version has been updated since the last/current version of code 
            if (CommManager.ReadSecondaryUserMemory(0x00, 0x00, (short)(UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2), out var secondaryMemoryContents))
            {
                // Update the secondary memory  
                UserMem.SecondaryUserMemory.UpdateEE(secondaryMemoryContents, 0, UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2);
                return true;
            }

            return false;
        }

        public override bool RunCableTest(ICommManager commManager)
        {
            if (commManager.RunCableTestBothDirections(out var return1, out var return2) != CommManagerCode.Success)
                return false;

            // Bit 6 (0x40) must be set in the reply from each direction.
            return ((return1 & 0x40) == 0x40) && ((return2 & 0x40) == 0x40);
        }

        public override string MotorProgrammedBy
        {
            get
            {
                // When the secondary checksum holds, only the low five bits of eeProgBy form the
                // code that is looked up; otherwise the base class answers.
                return UserMem == null
                    ? "not read"
                    : UserMem.SecondaryUserMemory.Checksum0_OK()
                        ? UserMemory == null
                            ? "not read"
                            : DorsaTra.Common.MotorProgrammedBy.Get(UserMem.SecondaryUserMemory.ByteValueAt("eeProgBy") & 0x1f)
                        : base.MotorProgrammedBy;
            }
        }

        public override string ToolVerLastProgrammedMotor
        {
            get
            {
                if (UserMemory == null)
                    return "not read";

                // A tool version is shown only for certain programmer codes, and a revision byte
                // of 0x00 or 0xFF marks it as unset; every other case yields "N/A".
                if (UserMem.SecondaryUserMemory == null || !UserMem.SecondaryUserMemory.Checksum0_OK())
                {
                    // Fall back to the values held in the user memory because the secondary memory is not valid
                    var nvProgrammedBy = (byte)(UserMem.GetByteValueAt("_nvProgBy") & 0x1f);
                    if (nvProgrammedBy == 3 || nvProgrammedBy == 4 || nvProgrammedBy == 5)
                        if ((UserMem.GetByteValueAt("TB_ver_rev") != 0) && (UserMem.GetByteValueAt("TB_ver_rev") != 0xff))
                        {
                            // One word packs two values: the low 10 bits are the branch and the
                            // upper bits are the build. For example, 0x0C05 gives branch 5 and
                            // build 3, which prints as "major.minor.rev.3 tracking 5". A zero
                            // branch drops the suffix.
                            var branch = UserMem.GetWordValueAt("TB_ver_build") & 0x03ff;
                            var build = (UserMem.GetWordValueAt("TB_ver_build") & ~0x03ff) >> 10;

                            if (branch != 0)
                                return
                                    $"{UserMem.GetByteValueAt("TB_ver_major")}.{UserMem.GetByteValueAt("TB_ver_minor")}.{UserMem.GetWordValueAt("TB_ver_rev")}.{build} tracking {branch}";
                            else
                                return
                                    $"{UserMem.GetByteValueAt("TB_ver_major")}.{UserMem.GetByteValueAt("TB_ver_minor")}.{UserMem.GetWordValueAt("TB_ver_rev")}.{build}";
                        }

                    return "N/A";
                }

                // Use the secondary memory
                var programmedBy = (byte)(UserMem.SecondaryUserMemory.ByteValueAt("eeProgBy") & 0x1f);
                var userMem = UserMem.SecondaryUserMemory;

                // The secondary copy also accepts code 9, which the fallback path above reports as
                // "N/A".
                if (programmedBy == 3 || programmedBy == 4 || programmedBy == 5 || programmedBy == 9)
                    if ((userMem.ByteValueAt("eeTB_ver_rev") != 0) && (userMem.ByteValueAt("eeTB_ver_rev") != 0xff))
                    {
                        var branch = userMem.WordValueAt("eeTB_ver_build") & 0x03ff;
                        var build = (userMem.WordValueAt("eeTB_ver_build") & ~0x03ff) >> 10;

                        if (branch != 0)
                            return
                                $"{userMem.ByteValueAt("eeTB_ver_major")}.{userMem.ByteValueAt("eeTB_ver_minor")}.{userMem.WordValueAt("eeTB_ver_rev")}.{build} tracking {branch}";
                        else
                            return
                                $"{userMem.ByteValueAt("eeTB_ver_major")}.{userMem.ByteValueAt("eeTB_ver_minor")}.{userMem.WordValueAt("eeTB_ver_rev")}.{build}";
                    }

                return "N/A";
            }
        }

        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            // Extends the base error table. The row added below becomes the first extra row on
            // either path.
            var entries = base.GetMotorErrors(forInternalLicense).Table;

            var ulFaults = UserMem.SecondaryUserMemory.WordValueAt("eeUL_fault");

            var row = entries.Rows.Add();
            // Internal licenses get four counter rows; any other license gets a single yes/no row.
            if (forInternalLicense)
            {
                // Out of position 
                row[0] = "Out of Position count";
                row[1] = UserMem.SecondaryUserMemory.TotalOutOfPositionEvents;

                // Lockout count 
                row = entries.Rows.Add();
                row[0] = "Lockout count";
                row[1] = UserMem.SecondaryUserMemory.TotalULLockouts;

                // UL Faults 
                row = entries.Rows.Add();
                row[0] = "UL faults";
                var ulDecoder = new ULFaultDecoderBase();
                // Each fault bit in eeUL_fault is decoded to text, one fault per line within the
                // cell.
                row[1] = string.Join(System.Environment.NewLine, ulDecoder.DecodeFaults(System.Convert.ToUInt32(ulFaults)));

                // Bad PDIM data packets 
                row = entries.Rows.Add();
                row[0] = "Bad serial pkts";
                row[1] = UserMem.SecondaryUserMemory.TotalBadSerialPackets;

                return entries.AsDataView();
            }

            // TotalULLockouts is held as text, so ushort.Parse throws unless it is a number from 0
            // to 65535.
            var totalLockouts = ushort.Parse(UserMem.SecondaryUserMemory.TotalULLockouts);
            row[0] = "Controller internal errors";
            // Uses the same test as FatalErrorsPresent. For example, 3 lockouts with bit 0x0400
            // clear gives true, while 0x7FFF lockouts or bit 0x0400 set gives false.
            row[1] = (totalLockouts > 0) && (totalLockouts != 0x7fff) && ((ulFaults & 0x0400) == 0);

            return entries.AsDataView();
        }

        public override bool FatalErrorsPresent
        {
            get
            {
                // A missing memory copy reads as no fatal errors rather than as unknown.
                if (UserMem == null)
                    return false;

                var totalLockouts = ushort.Parse(UserMem.SecondaryUserMemory.TotalULLockouts);
                var ulFaults = UserMem.SecondaryUserMemory.WordValueAt("eeUL_fault");

                return (totalLockouts > 0) && (totalLockouts != 0x7fff) && ((ulFaults & 0x0400) == 0);
            }
        }

        public override string SupportedModes
        {
            get
            {
                if (UserMemory == null)
                    return "not read";

                // Bit 0 means PWM and bit 1 means Discrete, so Flags1 0x03 yields "PWM; Discrete"
                // and 0x00 yields an empty string.
                var result = string.Empty;
                if (UserMem.SecondaryUserMemory.Checksum0_OK())
                {
                    if (0x01 == (UserMemory.SecondaryUserMemory.Flags1 & 0x01))
                        result += "PWM";
                    if (0x02 == (UserMemory.SecondaryUserMemory.Flags1 & 0x02))
                    {
                        if (result.Length > 0)
                            result += "; ";
                        result += "Discrete";
                    }

                    return result;
                }

                return base.SupportedModes;
            }
        }

        public override string MotorManufacturingDate
        {
            get
            {
                if (UserMemory == null)
                    return "not read";

                // A first date byte of 0x00 or 0xFF is taken to mean the date was never written.
                return UserMem.SecondaryUserMemory.Checksum0_OK()
                    ? (UserMemory.SecondaryUserMemory.ByteValueAt("eeMfrDate0") == 0x00) ||
                      (UserMemory.SecondaryUserMemory.ByteValueAt("eeMfrDate0") == 0xff)
                        ? "can't determine"
                        : UserMem.SecondaryUserMemory.ControlManufacturedDate
                    : base.MotorManufacturingDate;
            }
        }

        public override bool ReadFlg1(out byte flg1)
        {
            flg1 = 0;
            // The 16-bit map offset goes out as a low and a high address byte. For example, 0x0123
            // is sent as 0x23 and then 0x01.
            var offset = SecondaryMemory.EEMap.OffsetOfParameter("eeFlg1");
            if (!CommManager.ReadSecondaryUserMemory((byte)(offset & 0x00ff), (byte)((offset & 0xff00) >> 8), 1, out var bytes))
                return false;

            flg1 = bytes[0];
            return true;
        }

        public override bool ReadSpd1(out ushort spd1)
        {
            spd1 = 0;
            var offset = SecondaryMemory.EEMap.OffsetOfParameter("eeSpd1");
            if (!CommManager.ReadUserMemory(out var responseBytes, out var responseCount, (byte)(offset & 0x00ff), (byte)((offset & 0xff00) >> 8), 3))
                return false;

            // Byte 0 becomes the high byte, and bits 1 to 3 of byte 2 are added below it. For
            // example, bytes 0x12, any, 0x0F give 0x120E. Byte 1 is not used.
            spd1 = (ushort)((responseBytes[0] << 8) + (responseBytes[2] & 0x0e));
            return true;
        }

        /// <summary>
        /// The primary read is skipped only when the secondary read succeeds and all its checksums
        /// hold. Otherwise 640 bytes of user memory are read from its starting offset and loaded
        /// instead, so false means both sources failed.
        /// </summary>
        public override bool PrepareMotorInfo()
        {
            // If we've got valid data from the secondary user memory, we will consider this okay 
            if (ReadSecondaryMemory() && UserMem.SecondaryUserMemory.Checksums_OK())
                return true;

            if (CommManager.ReadUserMemory(out var dataRead, out var size, UserMemory.UserMemoryStartingOffsetLow, UserMemory.UserMemoryStartingOffsetHigh,
                    640))
            {
                UserMemory.UpdateVEE(dataRead, size);
                return true;
            }

            return false;
        }
    }
}
