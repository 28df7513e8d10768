/*
 * Reports diagnostics for one motor family by reading a held copy of user memory for the model and
 * programmed state, and by asking the comm manager to read live motor memory or run tests through
 * the diagnostic box. The constructor hands the same memory object to the base class and also
 * keeps it here, so the properties reflect whatever that object holds when they are read. Each
 * test method returns false when the transfer does not succeed.
 */
using System.Data;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Utilities.IntegrityVerification;

namespace DorsaTra.Motors.EnduraPro.BusinessLogic
{
	public class EnduraProAdvancedDiagnostics : AdvancedDiagnosticsBase
	{
		/// <summary>
		/// Same instance passed to the base, held as the concrete type for named byte lookups,
		/// Flags1 and the memory map.
		/// </summary>
		private readonly UserMemoryEnduraPro _userMemory;

		public EnduraProAdvancedDiagnostics(UserMemoryEnduraPro userMemory, ICommManager commManager)
			: base(userMemory, commManager)
		{
			_userMemory = userMemory;
		}

		#region public override string MotorType

		public override string MotorType
		{
			get
			{
				// A stored _nvMPT byte of 0 or 7 selects the Endura L name, and any other value
				// gives EnduraPro; underscores become spaces, so Endura_L shows as "Endura L".
				if (_userMemory.GetByteValueAt("_nvMPT") == 0 || _userMemory.GetByteValueAt("_nvMPT") == 7)
				{
					return ProductTypes.Endura_L.ToString().Replace('_', ' ');
				}
				return ProductTypes.EnduraPro.ToString().Replace('_', ' ');
			}
		}

		#endregion // public override string MotorType

		#region public override string IsMotorProgrammed

		public override string IsMotorProgrammed
		{
			get
			{
                // Programmed if bit 0 of Flags1 is set, otherwise if _nvSpd1 is nonzero; Flags1 of
                // 0x02 with _nvSpd1 of 0 gives "No".
                if ((_userMemory.Flags1 & 1) != 0)
				{
					return "Yes";
				}
				if (_userMemory.GetByteValueAt("_nvSpd1") != 0)
				{
					return "Yes";
				}
				return "No";
			}
		}

		#endregion // public override string IsMotorProgrammed

		public override DataView GetMotorErrors(bool forInternalLicense)
		{
			DataTable returnVal = new DataTable();
			returnVal.Columns.Add("Name");
			returnVal.Columns.Add("Value");

			// Only the Name cell of the single row is filled, so Value stays empty.
			returnVal.Rows.Add()[0] = "This product does not support error logging.";
			
			return returnVal.AsDataView();
		}


        /// <summary>
        /// Determin if off delay is present.
        /// </summary>
        /// <param name="commManager">Communication protocol to control diag box.</param>
        /// <returns></returns>
        public override bool IsOffDelayPresent(ICommManager commManager)
        {
            // The map offset is shifted by the start of the VEE block and only its low byte is
            // sent, so a sum of 0x1A4 goes out as 0xA4; the && keeps data from being read when the
            // transfer fails, and any set bit in the upper four of the first byte means present.
            int offset = _userMemory.Map.OffsetOfParameter("_nvDelFlg1") + _userMemory.Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;

            byte[] data;
            short actualBytesRead;
            return commManager.ReadUserMemory(out data, out actualBytesRead, (byte)(offset & 0xFF), 40, 640) && (data[0] & 0xF0) != 0; 
        }

        /// <summary>
        /// Determin if on delay is present.
        /// </summary>
        /// <param name="commManager">Communication protocol to control diag box.</param>
        /// <returns></returns>
        public override bool IsOnDelayPresent(ICommManager commManager)
        {
			// Same read and test as the off delay check, for _nvOnDel_.
			int offset = _userMemory.Map.OffsetOfParameter("_nvOnDel_") + _userMemory.Map.MemoryMapDefinitions.MetaData.BlockVEEBegin;

			byte[] data;
            short actualBytesRead;
            return commManager.ReadUserMemory(out data, out actualBytesRead, (byte)(offset & 0xFF), 40, 640) && (data[0] & 0xF0) != 0; 
        }



        #region public override bool RunCableTest(ICommManager commManager) method

        /// <summary>
        /// Runs the control cable test.
        /// </summary>
        /// <param name="commManager">Communication protocol to control diag box.</param>
        /// <returns>True when success, false otherwise.</returns>
        public override bool RunCableTest(ICommManager commManager)
        {
            byte fromMotor;
            byte toMotor;
            CommManagerCode result = commManager.RunCableTestBothDirections(out fromMotor, out toMotor);
            
            // A successful transfer is not enough; the returned bit patterns must also match.
            if (result != CommManagerCode.Success)
            {
                return false;
            }

            // All four upper bits of fromMotor must be set, so 0xF3 passes and 0x70 fails.
            if ((fromMotor & 0xF0) != 0xF0)
            {
                return false;
            }

            // toMotor needs only its top three bits, so 0xE0 and 0xFF pass while 0xC0 fails.
            if ((toMotor & 0xE0) != 0xE0)
            {
                return false;
            }

            return true;
        }

        #endregion // public bool RunCableTest(ICommManager commManager) method

        /// <summary>
        /// Run opto isolator test.
        /// </summary>
        /// <param name="commManager">Communication protocol to control diag box.</param>
        /// <returns></returns>
        public override bool RunOptoTest(ICommManager commManager)
        {
            byte fromMotor;
            byte toMotor;

            if (commManager.RunOptoTest(out fromMotor, out toMotor, false) != CommManagerCode.Success)
            {
                return false;
            }

            // Both bytes must have their low three bits set; 0x0F passes, 0x05 fails.
            return ((fromMotor & 0x7) == 0x7) && ((toMotor & 0x7) == 0x7);
        }
    }
}
