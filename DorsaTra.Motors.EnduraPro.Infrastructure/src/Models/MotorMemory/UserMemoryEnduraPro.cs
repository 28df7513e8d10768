/*
 * Holds the motor's main user memory image, attached to its own secondary memory, and adds the
 * checks and formatting specific to this motor. Construction fixes the product type, takes map
 * copies from MemoryMapHelper, and loads either defaults or the given bytes into M_VEE.
 * ControlManufacturedDate turns the stored manufacture bytes into text. The checksum members cover
 * three sections, whereas the secondary memory covers two.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Helpers;

namespace DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory
{
    public class UserMemoryEnduraPro : UserMemoryX13
    {
        #region CTORs

        public UserMemoryEnduraPro()
            : this(null)
        { }

        public UserMemoryEnduraPro(Byte[] memoryData)
        {
            this.MotorProductType = ProductTypes.EndruaPro;
            this.Map = MemoryMapHelper.GetUserMemoryMap();
            this.MemoryMapType = Map.MemoryMapDefinitions.MetaData.MemoryMapType;
            // The secondary memory is built in its default full read mode from its own copy of the
            // secondary map.
            this.SecondaryUserMemory = new SecondaryUserMemoryEnduraPro(MemoryMapHelper.GetSecondaryMemoryMap());

            // Null and empty input are treated alike and both get the defaults.
            if (memoryData == null || memoryData.Length == 0)
                InitDefaults();
            else
            {
                // Clearing first leaves the bytes past a shorter input at zero; input longer than
                // M_VEE makes Array.Copy throw.
                Array.Clear(this.M_VEE, 0, this.M_VEE.Length);
                Array.Copy(memoryData, this.M_VEE, memoryData.Length);
            }
        }
        #endregion

        public override Boolean HasSecondaryMemory { get; protected set; }

        #region Properties

        public override string ControlManufacturedDate
        {
            get
            {
                // Bytes 0 to 2 all at 0xFF mean no date was recorded.
                if ((GetByteValueAt("_nvMfrDate0") == 0xff) && (GetByteValueAt("_nvMfrDate1") == 0xff) && (GetByteValueAt("_nvMfrDate2") == 0xff))
                    return "N/A";

                // Byte 5 at 0xFF marks that no seconds field is present, so the else branch prints
                // only up to byte 4.
                if (GetByteValueAt("_nvMfrDate5") != 0xff)
                {
                    // The fields print in the order 1-2-0, then 3:4:5. At 80 VDC each byte prints
                    // as a two-digit decimal; otherwise it prints as two hex digits. So a byte of
                    // 0x12 shows as 18 in this branch and as 12 in the hex branch.
                    if (MotorVoltage == DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.MotorVoltageType.V80VDC)
                        return GetByteValueAt("_nvMfrDate1").ToString("00") + "-" +
                               GetByteValueAt("_nvMfrDate2").ToString("00") + "-" +
                               GetByteValueAt("_nvMfrDate0").ToString("00") + " " +
                               GetByteValueAt("_nvMfrDate3").ToString("00") + ":" +
                               GetByteValueAt("_nvMfrDate4").ToString("00") + ":" +
                               GetByteValueAt("_nvMfrDate5").ToString("00");
                    else
                        return GetByteValueAt("_nvMfrDate1").ToString("X2") + "-" +
                               GetByteValueAt("_nvMfrDate2").ToString("X2") + "-" +
                               GetByteValueAt("_nvMfrDate0").ToString("X2") + " " +
                               GetByteValueAt("_nvMfrDate3").ToString("X2") + ":" +
                               GetByteValueAt("_nvMfrDate4").ToString("X2") + ":" +
                               GetByteValueAt("_nvMfrDate5").ToString("X2");
                }
                else
                {
                    if (MotorVoltage == DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.MotorVoltageType.V80VDC)
                        return GetByteValueAt("_nvMfrDate1").ToString("00") + "-" +
                               GetByteValueAt("_nvMfrDate2").ToString("00") + "-" +
                               GetByteValueAt("_nvMfrDate0").ToString("00") + " " +
                               GetByteValueAt("_nvMfrDate3").ToString("00") + ":" +
                               GetByteValueAt("_nvMfrDate4").ToString("00");

                    else
                        return GetByteValueAt("_nvMfrDate1").ToString("X2") + "-" +
                               GetByteValueAt("_nvMfrDate2").ToString("X2") + "-" +
                               GetByteValueAt("_nvMfrDate0").ToString("X2") + " " +
                               GetByteValueAt("_nvMfrDate3").ToString("X2") + ":" +
                               GetByteValueAt("_nvMfrDate4").ToString("X2");
                }
            }
        }

        #endregion

        #region Functions

        public override Boolean Checksums_OK()
        {
            // Evaluation short-circuits, so later sections are checked only while the earlier ones
            // pass.
            return this.Checksum0_OK() && this.Checksum1_OK() && this.Checksum2_OK();
        }

        public override void RecalculateStoredChecksums()
        {
            // Overwrites all three stored checksums with values calculated from the current
            // contents, so it must run after the last change to memory that should be covered.
            this.StoredChecksum0 = this.CalculatedChecksum0();
            this.StoredChecksum1 = this.CalculatedChecksum1();
            this.StoredChecksum2 = this.CalculatedChecksum2();
        }
        #endregion
    }
}
