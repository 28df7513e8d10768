/*
 * Runs the 142RR service checks through the comm manager and reads back just enough motor memory
 * to judge the motor's state. RunOptoTest and RunCableTest each get two status bytes from the comm
 * manager, and they pass only if a fixed bit mask is fully set in both bytes. ReadSecondaryMemory
 * fills the cached secondary memory that IsMotorProgrammed checks first. When that memory's
 * checksum fails, the primary Flags1 is used instead. InvertComm is set once at construction and
 * goes to the opto test.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;


namespace DorsaTra.Motors._142RR.BusinessLogic
{
    /// <summary>
    /// The specific advanced diagnostics class for a 142RR module
    /// </summary>
    public class MELVAVEL142RRAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        #region Private helper fields

        /// <summary>
        /// The base stores the memory as its general type. The as-cast gives the 142RR view and
        /// yields null if a different type is held.
        /// </summary>
        private UserMemory142RR UserMem
        {
            get { return UserMemory as UserMemory142RR; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public MELVAVEL142RRAdvancedDiagnostics(UserMemory142RR userMemory, ICommManager commManager)
            : base(userMemory, commManager)  // Base handles assignment and assertions
        {
            // Set before any test runs; RunOptoTest hands this flag to the comm manager's opto
            // test.
            InvertComm = true;  // This is an INVERTER!  The POS polarizes the wrong way; it should polarize POSitively!!!
        }

        #endregion

        #region Overriden or virtual members

        /// <summary>
        /// The motor type
        /// </summary>
        public override string MotorType
        {
            // Underscores in the product type's text become spaces for display.
            get { return ProductTypes.MELVAVEL_142RR.ToString().Replace('_',' '); }
        }

        /// <summary>
        /// A descendent can override this to implement logic for its own 
        /// (rare) special opto tests.
        /// </summary>
        /// <returns>true=Successful, false=Failed</returns>
        public override bool RunOptoTest(ICommManager commManager)
        {
            byte opto1=0x00, opto2=0x00;

            // Run the opto test via the communications manager
            if (commManager.RunOptoTest(out opto1, out opto2, InvertComm) != CommManagerCode.eSUCCESS)
                return false;

            // The bit test for the two transmit LEDs
            if(((opto1 & 0x81)==0x81) && ((opto2 & 0x81)==0x81))
                return true;

            // Reached when either byte lacks bit 7 or bit 0; e.g. 0x80 & 0x81 is 0x80, not 0x81,
            // so the test fails.
            return false;
        }

        /// <summary>
        /// Is the motor programmed or not?
        /// </summary>
        public override string IsMotorProgrammed
        {
            get
            {
                // Null means the memory has not been read yet, so no verdict is given.
                if (UserMemory == null)
                    return "not read";

                // The secondary copy decides only while its checksum holds; otherwise the primary
                // Flags1 decides.
                if (UserMemory.SecondaryUserMemory.Checksum0_OK())
                {
                    // Programmed when either of the two low bits is set; e.g. Flags1 0x04 gives No
                    // and 0x02 gives Yes.
                    if ((UserMemory.SecondaryUserMemory.Flags1 & 0x03) == 0x00)
                        return "No";
                    else
                        return "Yes";
                }
                else
                {
                    if ((UserMemory.Flags1 & 0x03) == 0x00)
                        return "No";
                    else
                        return "Yes";
                }
            }
        }

        /// <summary>
        /// Read only the key elements of the secondary memory: enough to see if it's 
        /// programmed and configured as expected and to run some diagnostic tests
        /// </summary>
        /// <returns>True if all are successful, false otherwise</returns>
        public override bool ReadSecondaryMemory()
        {
            byte[] secondaryBytes;
            // The length is the offset of eeTB_ver_rev plus 2, so the read runs from the start up
            // to and including the two bytes at that offset; e.g. an offset of 0x30 reads 0x32
            // bytes.
            if (CommManager.ReadSecondaryUserMemory(0x00, 0x00,(short)(UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2), out secondaryBytes) == false)
            {
                // On failure the cached secondary memory is left as it was.
                return false;
            }

            // Copies the same span into the cached secondary memory, so later checks such as
            // IsMotorProgrammed see the fresh values.
            UserMem.SecondaryUserMemory.UpdateEE(secondaryBytes, 0, UserMem.SecondaryUserMemory.EEMap.OffsetOfParameter("eeTB_ver_rev") + 2);
            return true;
        }

        /// <summary>
        /// Run the serial cable test with all reports
        /// </summary>
        /// <returns>TRUE if no code number errors were reported</returns>
        public override bool RunCableTest(ICommManager commManager)
        {
            byte cable1, cable2;

            // Run the cable test through the communications manager
            if (commManager.RunCableTestBothDirections(out cable1, out cable2) != CommManagerCode.eSUCCESS)
                return false;

            // Test the reports
            // 142RR ... If a 0x40 is there it's OK
            if (((cable1 & 0x40) == 0x40) && ((cable2 & 0x40) == 0x40))
                return true;

            return false;
        }

        #endregion
    }  // End MELVAVEL142RRAdvancedDiagnostics class
}
