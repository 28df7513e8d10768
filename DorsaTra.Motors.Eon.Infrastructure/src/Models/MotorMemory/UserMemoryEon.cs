/*
 * Wraps the Eon motor's user memory image and exposes selected settings as properties by reading
 * and rewriting single bits of named bytes. Each instance gets its own copy of the user memory map
 * and a secondary memory built from the helper's secondary map, then either loads defaults or
 * takes a caller's byte image. Getters decode bit fields from named locations such as _nvFlg3_23,
 * _nvFlg4_23 and _nvFlg6. Setters read, modify and write back, so the other bits in the same byte
 * are kept. Airflow constants are scaled and stored as half-precision values by name.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.Helpers;
using System;
using System.IO;

namespace DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Model for the User Memory
    /// </summary>
    public class UserMemoryEon : UserMemory5P0<MemoryMapDefinitionEntry, MemoryMapMetaData>
    {
        #region Public constructors        

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMemoryEon"/> class.
        /// </summary>
        public UserMemoryEon() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMemoryEon"/> class.
        /// </summary>
        /// <param name="memoryData">Memory data.</param>
        public UserMemoryEon(byte[] memoryData)
        {
            MotorProductType = ProductTypes.MCM2_Eon;

            // Each instance gets its own map from MemoryMapHelper rather than the shared static
            // map.
            Map = MemoryMapHelper.GetUserMemoryMap();
            MemoryMapType = Map.MemoryMapDefinitions.MetaData.MemoryMapType;
            SecondaryUserMemory = new SecondaryUserMemoryEon(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.OnlyMandatory);
            // A null array and an empty array both mean there is no image, so defaults are loaded
            // instead of copying.
            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                // Clearing first means a short image leaves the rest of M_VEE zero; for example, a
                // 10-byte image fills bytes 0–9 and zeroes the tail. An image longer than M_VEE
                // makes Array.Copy throw ArgumentException.
                Array.Clear(M_VEE, 0, M_VEE.Length);
                Array.Copy(memoryData, M_VEE, memoryData.Length);
            }
        }
        #endregion


        #region PublicProperties
        /// <summary>
        /// Use CCFM v2.0
        /// </summary>
        public bool UseCCFM2
        {
            get
            {
                // Bit 1 (mask 0x02) of _nvFlg6 holds the flag; for example, 0x11 reads false and
                // 0x13 reads true.
                return (GetByteValueAt("_nvFlg6") & 0x02) == 0x02 ? true : false;
            }
            set
            {
                if(value)
                {
                    UpdateByteValueAt("_nvFlg6", (byte)(GetByteValueAt("_nvFlg6") | 0x02));
                }
                else
                {
                    // 0xFD clears only bit 1, so 0x13 becomes 0x11 and the other flags in _nvFlg6
                    // are kept.
                    UpdateByteValueAt("_nvFlg6", (byte)(GetByteValueAt("_nvFlg6") & 253));//AND with 0xFD
                }
            }
        }

        /// <summary>
        /// Scales the value by 2^-15, which divides it by 32768, so 16384 becomes 0.5. The result
        /// then goes through ConstantStorage.RoundToNearestHalf and is stored at the matching
        /// _nvK0–_nvK6 location. Any letter outside K0–K6 throws ArgumentException before anything
        /// is written.
        /// </summary>
        public void SetAirflowConstant_CCFM2(double value, ConstantLetter constantLetter)
        {
            switch(constantLetter)
            {
                case ConstantLetter.K0:
                    UpdateHalfValueAt("_nvK0", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K1:
                    UpdateHalfValueAt("_nvK1", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K2:
                    UpdateHalfValueAt("_nvK2", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K3:
                    UpdateHalfValueAt("_nvK3", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K4:
                    UpdateHalfValueAt("_nvK4", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K5:
                    UpdateHalfValueAt("_nvK5", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                case ConstantLetter.K6:
                    UpdateHalfValueAt("_nvK6", ConstantStorage.RoundToNearestHalf(value * Math.Pow(2, -15)));
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Gets or sets the test mode.
        /// </summary>
        /// <value>
        /// The test mode.
        /// </value>
        public TestMode TestMode
        {
            get
            {
                return GetTestMode();
            }
            set
            {
                SetTestMode(value);
            }
        }

        /// <summary>
        /// Gets or sets the rotation direction.
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        public RotationDirection Rotation
        {
            get
            {
                // Bit 6 (mask 0x40) of _nvFlg4_23 selects the direction: clear means
                // CounterClockwise and set means Clockwise, so 0x45 reads Clockwise.
                return (GetByteValueAt("_nvFlg4_23") & 0x40) == 0x00 ? 
                    RotationDirection.CCW : RotationDirection.CW;
            }
            set
            {
                // Writing Rotation sets the main direction bit and also calls SetPWMRotation with
                // the same value. Writing PwmRotation calls only SetPWMRotation.
                SetRotation(value);
                SetPWMRotation(value);
            }
        }

        /// <summary>
        /// Gets or sets the rotation direction for PWM speed.
        /// </summary>
        /// <value>
        /// The PWM rotation.
        /// </value>
        public RotationDirection PwmRotation
        {
            get
            {
                return GetPWMRotation();
            }
            set
            {
                SetPWMRotation(value);
            }
        }

        /// <summary>
        /// Takes the high byte of BlockVEEBegin from the map metadata, so 0x1234 gives 0x12 here
        /// and 0x34 from the low property. With no map or metadata, both properties return 0.
        /// </summary>
        public override byte UserMemoryStartingOffsetHigh => Map?.MemoryMapDefinitions?.MetaData != null ? 
            (byte)((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin >> 8) & 0xFF) : (byte)0;

        public override byte UserMemoryStartingOffsetLow => Map?.MemoryMapDefinitions?.MetaData != null ?
            (byte)((Map.MemoryMapDefinitions.MetaData.BlockVEEBegin) & 0xFF) : (byte)0;
        #endregion

        #region Private methods        
        /// <summary>
        /// Gets the test mode.
        /// </summary>
        /// <returns></returns>
        private TestMode GetTestMode()
        {
            // Only the low two bits of _nvFlg3_23 encode the mode, so the mask limits the value to
            // 0–3 and the upper six bits are ignored; for example, 0xF6 masks to 2, which is
            // RampDown.
            switch (GetByteValueAt("_nvFlg3_23") & 0x03)
            {
                case 0:///RMP all
                    return TestMode.RampUpAndDown;                    
                case 1:///RMP up
                    return TestMode.RampUp;                    
                case 2:///RMP dn
                    return TestMode.RampDown;                    
                case 3:///NONE
                    return TestMode.None;                    
                default:
                    throw new InvalidDataException("Unexpected Test Mode value in Eon user memory");                    
            }
        }

        /// <summary>
        /// Sets the test mode.
        /// </summary>
        /// <param name="testMode">The test mode.</param>
        private void SetTestMode(TestMode testMode)
        {
            // Clearing the two mode bits first makes the OR below give exactly the requested code
            // instead of mixing it with the old one. RampUpAndDown is code 0 and needs no OR. For
            // example, 0xA7 becomes 0xA4, and RampDown then ORs in 0x02 to give 0xA6.
            UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") & 0xFC));
            switch (testMode)
            {
                case TestMode.None:
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") | 0x03));
                    break;
                case TestMode.RampUpAndDown:
                    break;
                case TestMode.RampUp://0x01
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") | 0x01));
                    break;
                case TestMode.RampDown://0x02
                    UpdateByteValueAt("_nvFlg3_23", (byte)(GetByteValueAt("_nvFlg3_23") | 0x02));
                    break;
            }
        }

        /// <summary>
        /// Sets the rotation.
        /// </summary>
        /// <param name="rotation">The rotation.</param>
        private void SetRotation(RotationDirection rotation)
        {
            switch (rotation)
            {
                case RotationDirection.CW:
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") | 0x40));
                    break;
                case RotationDirection.CCW:
                    // 0xBF clears only bit 6, so the other flags in _nvFlg4_23 keep their values.
                    UpdateByteValueAt("_nvFlg4_23", (byte)(GetByteValueAt("_nvFlg4_23") & 0xBF));//AND with 0xBF
                    break;
            }
        }
        #endregion
    }
}
