/*
 * Reads and interprets MPT51 motor memory for diagnostic display. Most properties prefer the
 * secondary user memory when its Checksum0_OK passes; otherwise they fall back to the base
 * implementation or to primary user memory fields. They return "not read" when memory is absent.
 * PrepareMotorInfo loads secondary memory first and falls back to a 640-byte primary read, so it
 * is expected to run before these properties are shown. Error reporting extends the base error
 * table, and the cable and opto tests judge pin bit masks returned by the comm manager.
 */
using System;
using System.Data;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MPT51.Infrastructure.Enums;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public class MPT51AdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        public MPT51AdvancedDiagnostics(UserMemoryMPT51 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        /// <summary>
        /// Null when UserMemory is null or is not a UserMemoryMPT51. Members below that skip the
        /// null check dereference it directly.
        /// </summary>
        private UserMemoryMPT51 UserMem
        {
            get { return this.UserMemory as UserMemoryMPT51; }
        }

        #region properties

        public override string MotorType
        {
            get { return ((ProductTypes)MPT51Constants.MPT51ProductType).ToString(); }
        }

        public override string MotorProgrammedBy
        {
            get
            {
                if (UserMem == null)
                {
                    return "not read";
                }

                if (UserMem.SecondaryUserMemory.Checksum0_OK())
                {
                    if (UserMemory == null)
                    {
                        return "not read";
                    }
                    // Only the low five bits of eeProgBy are kept before they are mapped to a
                    // display string.
                    int val = (UserMem.SecondaryUserMemory.ByteValueAt("eeProgBy") & 0x1F);
                    return DorsaTra.Common.MotorProgrammedBy.Get(val);
                }
                else
                {
                    return base.MotorProgrammedBy;
                }
            }
        }

        /// <summary>
        /// Prefers the tool version stored in secondary memory. That path is used only when the
        /// checksum passes and the programmed-by value is one of four listed values; any other
        /// value falls through to the primary memory fields rather than returning.
        /// </summary>
        public override string ToolVerLastProgrammedMotor
        {
            get
            {
                if (UserMemory == null)
                {
                    return "not read";
                }
                else
                {
                    if (UserMem.SecondaryUserMemory != null && UserMem.SecondaryUserMemory.Checksum0_OK())
                    {
                        SecondaryUserMemoryMPT51 secondaryMem = UserMem.SecondaryUserMemory;
                        int val = (secondaryMem.ByteValueAt("eeProgBy") & 0x1F);
                        if (val == (int)ProgByValues.DesignTestVehicle ||
                            val == (int)ProgByValues.MAFProgTool_NA ||
                            val == (int)ProgByValues.MBFeBus_NA ||
                            val == (int)ProgByValues.MBFeBus)
                        {
                            // A revision byte of 0 or 0xFF yields "N/A" instead of a version
                            // string.
                            if (secondaryMem.ByteValueAt("eeTB_ver_rev") != 0 && secondaryMem.ByteValueAt("eeTB_ver_rev") != 0xFF)
                            {
                                // The build word packs two numbers: the low 10 bits are tracking
                                // and the top 6 bits are the build. For 0x0C05, tracking is 5 and
                                // the build is 0x0C00 >> 10 = 3.
                                int serviceToolTracking = (secondaryMem.WordValueAt("eeTB_ver_build") & 0x3FF);
                                int serviceToolBuild = (secondaryMem.WordValueAt("eeTB_ver_build") & 0xFC00) >> 10;
                                if (serviceToolTracking != 0)
                                {
                                    // The tracking suffix is appended only when tracking is
                                    // non-zero; otherwise the four-part form below is returned.
                                    return string.Format("{0}.{1}.{2}.{3} tracking {4}",
                                        secondaryMem.ByteValueAt("eeTB_ver_major"),
                                        secondaryMem.ByteValueAt("eeTB_ver_minor"),
                                        secondaryMem.WordValueAt("eeTB_ver_rev"),
                                        serviceToolBuild,
                                        serviceToolTracking);
                                }
                                return string.Format("{0}.{1}.{2}.{3}",
                                    secondaryMem.ByteValueAt("eeTB_ver_major"),
                                    secondaryMem.ByteValueAt("eeTB_ver_minor"),
                                    secondaryMem.WordValueAt("eeTB_ver_rev"),
                                    serviceToolBuild);
                            }
                            return "N/A";
                        }
                    }
                    // Only programmed-by values 3, 4 or 5, after masking to five bits, lead to
                    // reading the version fields from primary memory. Every other value gives
                    // "N/A".
                    int nvProgMacFlg = (UserMem.GetByteValueAt("_nvProgBy") & 0x1F);
                    if (nvProgMacFlg == (int)ProgByValues.DesignTestVehicle || nvProgMacFlg == (int)ProgByValues.MAFProgTool_NA || nvProgMacFlg == (int)ProgByValues.MBFeBus_NA)
                    {
                        if (UserMem.GetByteValueAt("TB_ver_rev") != 0 && UserMem.GetByteValueAt("TB_ver_rev") != 0xFF)
                        {
                            int serviceToolTracking = (UserMem.GetWordValueAt("TB_ver_build") & 0x3FF);
                            int serviceToolBuild = (UserMem.GetWordValueAt("TB_ver_build") & 0xFC00) >> 10;

                            if (serviceToolTracking != 0)
                            {
                                return string.Format("{0}.{1}.{2}.{3} tracking {4}",
                                        UserMem.GetByteValueAt("TB_ver_major"),
                                        UserMem.GetByteValueAt("TB_ver_minor"),
                                        UserMem.GetWordValueAt("TB_ver_rev"),
                                        serviceToolBuild,
                                        serviceToolTracking);
                            }
                            return string.Format("{0}.{1}.{2}.{3}",
                                UserMem.GetByteValueAt("TB_ver_major"),
                                UserMem.GetByteValueAt("TB_ver_minor"),
                                UserMem.GetWordValueAt("TB_ver_rev"),
                                serviceToolBuild);
                        }
                    }
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Appends MPT51 rows to the table built by the base class, which receives the same
        /// forInternalLicense flag. The first new row is added before branching, so the external
        /// branch fills exactly one row and the internal branch four.
        /// </summary>
        public override DataView GetMotorErrors(bool forInternalLicense)
        {
            DataTable errorTable = base.GetMotorErrors(forInternalLicense).Table;
            int faults = UserMem.SecondaryUserMemory.WordValueAt("eeUL_fault");
            DataRow row = errorTable.Rows.Add();
            if (forInternalLicense)
            {
                row[0] = "Out of Position count";
                row[1] = UserMem.SecondaryUserMemory.TotalOutOfPositionEvents;
                row = errorTable.Rows.Add();
                row[0] = "Lockout count";
                row[1] = UserMem.SecondaryUserMemory.TotalULLockouts;
                row = errorTable.Rows.Add();
                row[0] = "UL faults";
                // The fault word is decoded into one entry per fault, joined with new lines so
                // they share a single cell.
                row[1] = string.Join(Environment.NewLine, new ULFaultDecoderBase().DecodeFaults(Convert.ToUInt32(faults)));
                row = errorTable.Rows.Add();
                row[0] = "Bad serial pkts";
                row[1] = UserMem.SecondaryUserMemory.TotalBadSerialPackets;
            }
            else
            {
                // Parsing throws if the lockout text is not a number in the ushort range.
                ushort lockouts = ushort.Parse(UserMem.SecondaryUserMemory.TotalULLockouts);

                row[0] = "Controller internal errors";
                // Same condition as FatalErrorsPresent; keep the two in step. Lockouts 2 with
                // faults 0x0000 gives true, lockouts 2 with faults 0x0400 gives false, and
                // lockouts 32767 always gives false.
                row[1] = (lockouts > 0 && lockouts != 32767 && (faults & 0x400) == 0);
            }
            return errorTable.DefaultView;
        }

        public override bool FatalErrorsPresent
        {
            get
            {
                // Only a missing MPT51 memory returns false early. A present memory without
                // secondary data is dereferenced below.
                if (this.UserMem == null)
                {
                    return false;
                }
                bool retVal = false;
                ushort lockouts = ushort.Parse(this.UserMem.SecondaryUserMemory.TotalULLockouts);
                int faults = this.UserMem.SecondaryUserMemory.WordValueAt("eeUL_fault");

                retVal = lockouts > 0 && lockouts != 32767 && (faults & 0x400) == 0;

                return retVal;
            }
        }

        public override string IsMotorProgrammed
        {
            get
            {
                if (this.UserMem == null)
                {
                    return "not read";
                }
                else
                {
                    // Programmed means at least one of the PWM or Discrete enable bits is set in
                    // Flags1. The secondary copy is used when its checksum passes, and the primary
                    // Flags1 otherwise.
                    if (this.UserMem.SecondaryUserMemory.Checksum0_OK())
                    {
                        if ((this.UserMem.SecondaryUserMemory.Flags1 & ((int)Flg1.PWM_Mode_Enable_Mask | (int)Flg1.Discrete_Mode_Enable_Mask)) == 0)
                        {
                            return "No";
                        }
                        return "Yes";
                    }
                    else if ((this.UserMem.Flags1 & ((int)Flg1.PWM_Mode_Enable_Mask | (int)Flg1.Discrete_Mode_Enable_Mask)) == 0)
                    {
                        return "No";
                    }
                    return "Yes";
                }
            }
        }

        public override string SupportedModes
        {
            get
            {
                if (this.UserMemory == null)
                {
                    return "not read";
                }
                else
                {
                    // Produces "PWM", "Discrete" or "PWM; Discrete". An empty string means neither
                    // enable bit is set.
                    string supportedModes = string.Empty;
                    if (this.UserMem.SecondaryUserMemory.Checksum0_OK())
                    {
                        if ((UserMemory.SecondaryUserMemory.Flags1 & (int)Flg1.PWM_Mode_Enable_Mask) != 0)
                        {
                            supportedModes += "PWM";
                        }
                        if ((UserMemory.SecondaryUserMemory.Flags1 & (int)Flg1.Discrete_Mode_Enable_Mask) != 0)
                        {
                            if (supportedModes.Length > 0)
                            {
                                supportedModes += "; ";
                            }
                            supportedModes += "Discrete";
                        }
                        return supportedModes;
                    }
                    return base.SupportedModes;
                }
            }
        }

        public override string MotorManufacturingDate
        {
            get
            {
                if (this.UserMemory == null)
                {
                    return "not read";
                }
                if (this.UserMem.SecondaryUserMemory.Checksum0_OK())
                {
                    // A first date byte of 0x00 or 0xFF gives "can't determine" instead of the
                    // stored date.
                    if (UserMemory.SecondaryUserMemory.ByteValueAt("eeMfrDate0") != 0x00 && UserMemory.SecondaryUserMemory.ByteValueAt("eeMfrDate0") != 0xFF)
                    {
                        return UserMem.SecondaryUserMemory.ControlManufacturedDate;
                    }
                    return "can't determine";
                }
                return base.MotorManufacturingDate;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Reads secondary memory from offset 0 through the two bytes that start at eeTB_ver_rev,
        /// so every field up to the tool revision is covered. Memory is updated only on a
        /// successful read, and the same length is passed to UpdateEE.
        /// </summary>
        public override bool ReadSecondaryMemory()
        {
            byte[] data;
            if (this.CommManager.ReadSecondaryUserMemory(0, 0, (short)(this.UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2), out data))
            {
                this.UserMem.SecondaryUserMemory.UpdateEE(data, 0, this.UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes only when the comm manager reports OK, the upper four bits of the first mask are
        /// all set, and bits 5 and 6 of the second mask are set. Other bits are ignored.
        /// </summary>
        public override bool RunCableTest(ICommManager commManager)
        {
            byte pinsBitMask1, pinsBitMask2;

            CommManagerCode status = commManager.RunCableTestBothDirections(out pinsBitMask1, out pinsBitMask2);
            if (status != CommManagerCode.OK)
            {
                return false;
            }

            return (pinsBitMask1 & 0xF0) == 0xF0 && (pinsBitMask2 & 0x60) == 0x60;
        }

        /// <summary>
        /// Requires bits 0, 1 and 7 to be set in both returned masks, and an OK status.
        /// </summary>
        public override bool RunOptoTest(ICommManager commManager)
        {
            byte pinBitMask1, pinBitMask2;

            CommManagerCode status = commManager.RunOptoTest(out pinBitMask1, out pinBitMask2, false);
            if (status != CommManagerCode.OK)
            {
                return false;
            }

            return (pinBitMask1 & 0x83) == 0x83 && (pinBitMask2 & 0x83) == 0x83;
        }

        /// <summary>
        /// The 16-bit offset is sent as a low and a high byte; offset 0x0123 becomes 0x23 and 0x01.
        /// On failure flg1 stays 0 and false is returned.
        /// </summary>
        public override bool ReadFlg1(out byte flg1)
        {
            flg1 = 0;
            short offset = this.SecondaryMemory.EEMap.OffsetOfParameter("eeFlg1");
            byte[] dataBuffer;
            if (!this.CommManager.ReadSecondaryUserMemory((byte)(offset & 0x00FF), (byte)((offset & 0xFF00) >> 8), 1, out dataBuffer))
            {
                return false;
            }
            flg1 = dataBuffer[0];
            return true;
        }

        /// <summary>
        /// The offset comes from the secondary memory map, but the three bytes are read with
        /// ReadUserMemory.
        /// </summary>
        public override bool ReadSpd1(out ushort spd1)
        {
            spd1 = 0;
            short offset = this.SecondaryMemory.EEMap.OffsetOfParameter("eeSpd1");
            byte[] dataBuffer;
            short bytesRead;
            if (!this.CommManager.ReadUserMemory(out dataBuffer, out bytesRead, (byte)(offset & 0x00FF), (byte)((offset & 0xFF00) >> 8), 3))
            {
                return false;
            }
            // The result combines byte 0 as the high byte with bits 1 to 3 of byte 2; byte 1 is
            // not used. Bytes 0x12, any, 0x0F give 0x1200 + 0x0E = 0x120E.
            spd1 = (ushort)((dataBuffer[0] << 8) + (dataBuffer[2] & 0x0E));
            return true;
        }

        /// <summary>
        /// Succeeds at once when secondary memory is read and all its checksums pass. Otherwise it
        /// falls back to reading 640 bytes of primary memory from its starting offset. Secondary
        /// data that failed its checksums stays loaded, and each property checks Checksum0_OK
        /// itself.
        /// </summary>
        public override bool PrepareMotorInfo()
        {
            if (this.ReadSecondaryMemory())
            {
                if (this.UserMem.SecondaryUserMemory.Checksums_OK())
                {
                    return true;
                }
            }
            byte[] dataBuffer;
            short bytesRead;
            if (this.CommManager.ReadUserMemory(out dataBuffer, out bytesRead, this.UserMemory.UserMemoryStartingOffsetLow, this.UserMemory.UserMemoryStartingOffsetHigh, 640))
            {
                // Only the number of bytes actually read is applied to the primary memory image.
                this.UserMemory.UpdateVEE(dataBuffer, bytesRead);
                return true;
            }
            return false;
        }
        #endregion
    }
}
