/*
 * Builds the framed requests of the motor test-mode protocol and answers lookups about them. A
 * request is a command byte, a length byte, any data bytes and two checksum bytes, which
 * ComputeChecksum writes in place through the IIntegrityVerification service. BuildX13Message
 * frames an arbitrary data array the same way. Static tables give callers, per command, the reply
 * length to wait for and the serial-log category, and turn raw command or error bytes into
 * readable names. All members are static, and the only state that changes is the checksum service,
 * fetched from the service locator on first use.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Common.Helpers;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using Microsoft.Practices.ServiceLocation;
using System.Globalization;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols
{
    public class TestModeProtocol
    {
        /// <summary>
        /// Each value is the byte placed first in a request, and the trailing comments give its
        /// ASCII character. Not every member has an entry in every table below, so a lookup can
        /// throw for some members.
        /// </summary>
        public enum MotorTestCommand : byte
        {
            SET_BRAKE = 0x42,  /* 'B' */
            DISABLE_TEST_MODE_FLAG = 0x44,  /* 'D' */
            ENTER_VEE_ERASE_WRITE_MODE = 0x45,  /* 'E' */
            ENTER_PROGRAM_FLASH_RW_MODE = 0x46,  /* 'F' */
            START_MOTOR = 0x47,  /* 'G' */
            REQUEST_CONTROL_REV = 0x49,  /* 'I' */
            REQUEST_BOOTLOADER_TYPE = 0x4A,  /* 'J' */
            REQUEST_VEE_CHECKSUM_VERIFICATION = 0x4B,  /* 'K' */
            ENTER_SELF_CALIBRATE_MODE = 0x4C,  /* 'L' */
            READ_SECONDARY_DATA_FLASH_MEMORY = 0x4D,  /* 'M' */
            WRITE_SECONDARY_FLASH_MEMORY = 0x4E,  /* 'N' */
            ENTER_OPTO_TEST_MODE = 0x4F,  /* 'O' */
            REQUEST_OPTO_TEST_RESULTS = 0x50,  /* 'P' */
            STOP_MOTOR = 0x51,  /* 'Q' */
            SET_ROTATION = 0x52,  /* 'R' */
            REQUEST_SPEED = 0x53,  /* 'S' */
            REFRESH_RAM = 0x54,  /*  'T' */
            REQUEST_FIRMWARE_VERSION = 0x56,  /* 'V' */
            READ_FIRMWARE_VERSION = REQUEST_FIRMWARE_VERSION,
            READ_DATA_FLASH_MEMORY = 0x57,  /* 'W' */
            EXIT_TEST_MODE = 0x58,  /* 'X' */
            REQUEST_STATUS_BYTE = 0x59,  /* 'Y' */
            REQUEST_RAM_WORD = 0x5B,  /* '[' */
            REQUEST_RAM_BYTE = 0x5C,  /* '\' */
            SET_RAM_WORD = 0x5D,  /* ']' */
            SET_RAM_BYTE = 0x5E,  /* '^' */
            REQUEST_TORQUE = 0x63,  /* 'c' */
            ERASE_FLASH_MEMORY_BLOCK = 0x65,  /* 'e' */
            WRITE_FLASH_MEMORY = 0x77,  /* 'w' */
            EXIT_DATA_FLASH_MEMORY_MODE = 0x78,  /* 'x' */

            COPY_TO_NFC = 0x69,  /* 'i' */
            REQUEST_RAM_LONGWORD = 0x6A,  /*  'j' */
            SET_RAM_LONGWORD = 0x6B,  /* 'k' */
            REQUEST_FEATURE_REV = 0x71,  /* 'q' */
        }

        /// <summary>
        /// Several error bytes share values with command bytes, such as XOF and EXIT_TEST_MODE,
        /// both 0x58. The same byte therefore reads differently through GetErrorName and
        /// GetCommandName.
        /// </summary>
        public enum MotorErrorCodes : byte
        {
            NAK = 0x3f,     //Parity, Framing or Checksum error
            RNG = 0x5e,     //Operand out of legal range
            XOF = 0x58,     //Buffer full
            OFLO = 0x4f,     //Buffer overrrun
            WAIT = 0x57,     //Command cannot be executed now
            RUNX = 0x23,     //Running parameters not complete
            CMDX = 0x2d,     //Unrecognized command
            BLCK = 0x62,     //Flash Block not erased / Write failure
            PARMX = 0x50,     //Incorrect number of parameters in msg
        }

        /// <summary>
        /// Same value as MotorTestCommand.SET_RAM_LONGWORD (0x6b), so GetCommandName applied to
        /// this byte does not report it as unknown.
        /// </summary>
        public const byte ACK = 0x6b;
        public const byte ERROR_RSP_ID = 0x21;

        /// <summary>
        /// _errorNames below repeats this text in its own literals, so editing one of these
        /// constants does not change what GetErrorName returns.
        /// </summary>
        private const string ERROR_CODE_NAK = "Parity, Framing or Checksum";
        private const string ERROR_CODE_RNG = "Operand out of legal range";
        private const string ERROR_CODE_XOF = "Buffer full";
        private const string ERROR_CODE_OFLO = "Buffer overrrun";
        private const string ERROR_CODE_WAIT = "Command cannot be executed now";
        private const string ERROR_CODE_RUNX = "Running parameters not complete";
        private const string ERROR_CODE_CMDX = "Unrecognized command";
        private const string ERROR_CODE_BLCK = "Flash Block not erased / Write failure";
        private const string ERROR_CODE_PARMX = "Incorrect number of parameters in msg";

        /// <summary>
        /// Each list holds one expected reply length per protocol and is indexed by the integer
        /// value of a ProtocolID. Only REQUEST_CONTROL_REV differs between the two entries (8 or
        /// 9). SET_BRAKE, ENTER_PROGRAM_FLASH_RW_MODE, ENTER_SELF_CALIBRATE_MODE,
        /// REQUEST_STATUS_BYTE, REQUEST_RAM_BYTE, REQUEST_TORQUE and REQUEST_FEATURE_REV have no
        /// entry.
        /// </summary>
        private static readonly Dictionary<MotorTestCommand, List<int>> _commandsLength = new Dictionary<MotorTestCommand, List<int>>(){
            { MotorTestCommand.REQUEST_CONTROL_REV, new List<int>{8,9}},
            { MotorTestCommand.REQUEST_FIRMWARE_VERSION, new List<int>{10,10}},
            { MotorTestCommand.EXIT_TEST_MODE, new List<int>{4,4}},
            { MotorTestCommand.STOP_MOTOR, new List<int>{4,4}},
            { MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION, new List<int>{10,10}},
            { MotorTestCommand.REQUEST_BOOTLOADER_TYPE, new List<int>{8,8}},
            { MotorTestCommand.READ_DATA_FLASH_MEMORY, new List<int>{8,8}},
            { MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE, new List<int>{4,4}},
            { MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE, new List<int>{4,4}},
            { MotorTestCommand.ENTER_OPTO_TEST_MODE, new List<int>{4,4}},
            { MotorTestCommand.REQUEST_OPTO_TEST_RESULTS, new List<int>{5,5}},
            { MotorTestCommand.WRITE_FLASH_MEMORY, new List<int>{4,4}},
            { MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK, new List<int>{4,4}},
            { MotorTestCommand.DISABLE_TEST_MODE_FLAG, new List<int>{5,5}},
            { MotorTestCommand.SET_ROTATION, new List<int>{5,5}},
            { MotorTestCommand.START_MOTOR, new List<int>{6,6}},
            { MotorTestCommand.REQUEST_SPEED, new List<int>{6,6}},
            { MotorTestCommand.REFRESH_RAM, new List<int>{4,4}},
            { MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, new List<int>{8,8}},
            { MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY, new List<int>{8,8}},
            { MotorTestCommand.COPY_TO_NFC, new List<int>{4,4}},
            { MotorTestCommand.SET_RAM_BYTE, new List<int>{6,6}},
            { MotorTestCommand.REQUEST_RAM_WORD, new List<int>{7,7}},
            { MotorTestCommand.SET_RAM_WORD, new List<int>{7,7}},
            { MotorTestCommand.REQUEST_RAM_LONGWORD, new List<int>{9,9}},
            { MotorTestCommand.SET_RAM_LONGWORD, new List<int>{9,9}}
            };

        /// <summary>
        /// Covers every MotorTestCommand except REQUEST_FEATURE_REV. Commands with no dedicated log
        /// category map to UNKNOW.
        /// </summary>
        private static readonly Dictionary<MotorTestCommand, SerialLogCommandType> _commandsLogType = new Dictionary<MotorTestCommand, SerialLogCommandType>(){
            { MotorTestCommand.SET_BRAKE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.DISABLE_TEST_MODE_FLAG, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.ENTER_PROGRAM_FLASH_RW_MODE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.START_MOTOR, SerialLogCommandType.STARTMOT},
            { MotorTestCommand.REQUEST_CONTROL_REV, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.REQUEST_BOOTLOADER_TYPE, SerialLogCommandType.REQBOOTLOADERTYPE},
            { MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.ENTER_SELF_CALIBRATE_MODE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY, SerialLogCommandType.WRITEEEPROM_NFC},
            { MotorTestCommand.ENTER_OPTO_TEST_MODE, SerialLogCommandType.OPTOTEST},
            { MotorTestCommand.REQUEST_OPTO_TEST_RESULTS, SerialLogCommandType.READOPTOTESTRESULTS},
            { MotorTestCommand.STOP_MOTOR, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.SET_ROTATION, SerialLogCommandType.SETROTATION},
            { MotorTestCommand.REQUEST_SPEED, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.REFRESH_RAM, SerialLogCommandType.REFRESHRAM},
            { MotorTestCommand.REQUEST_FIRMWARE_VERSION, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.READ_DATA_FLASH_MEMORY, SerialLogCommandType.READEEPROM},
            { MotorTestCommand.EXIT_TEST_MODE, SerialLogCommandType.EXITTESTMOD},
            { MotorTestCommand.REQUEST_STATUS_BYTE, SerialLogCommandType.READFAULTBYTE},
            { MotorTestCommand.REQUEST_RAM_WORD, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.REQUEST_RAM_BYTE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.REQUEST_RAM_LONGWORD, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.SET_RAM_WORD, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.SET_RAM_BYTE, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.SET_RAM_LONGWORD, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.REQUEST_TORQUE, SerialLogCommandType.READTORQUE},
            { MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK, SerialLogCommandType.ERASEFLASH},
            { MotorTestCommand.WRITE_FLASH_MEMORY, SerialLogCommandType.UNKNOW},
            { MotorTestCommand.COPY_TO_NFC, SerialLogCommandType.COPY2NFC},
            { MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE, SerialLogCommandType.UNKNOW},
        };

        /// <summary>
        /// Keyed by the enum, so GetErrorName must confirm that a raw byte is a defined member
        /// before it looks the byte up.
        /// </summary>
        private static Dictionary<MotorErrorCodes, string> _errorNames = new Dictionary<MotorErrorCodes, string>(){
            { MotorErrorCodes.NAK, "Parity, Framing or Checksum"},
            { MotorErrorCodes.RNG, "Operand out of legal range"},
            { MotorErrorCodes.XOF, "Buffer full"},
            { MotorErrorCodes.OFLO, "Buffer overrrun"},
            { MotorErrorCodes.WAIT, "Command cannot be executed now"},
            { MotorErrorCodes.RUNX, "Running parameters not complete"},
            { MotorErrorCodes.CMDX, "Unrecognized command"},
            { MotorErrorCodes.BLCK, "Flash Block not erased / Write failure"},
            { MotorErrorCodes.PARMX, "Incorrect number of parameters in msg"},           
            };

        /// <summary>
        /// Shared by every builder through the IntegrityVerification property and set once, on the
        /// first checksum computed.
        /// </summary>
        private static IIntegrityVerification _integrityVerification;

        /// <summary>
        /// Builds a test mode message with header and checksum
        /// Msg len is 4
        /// </summary>
        /// <param name="cmdId"> The command Id.</param>
        /// <returns>The message</returns>
        public static byte[] BuildRequest(MotorTestCommand cmdId)
        {
            //add checksum
            return ComputeChecksum(new byte[] { (byte)cmdId, 4, 0x00, 0x00 }, 1);
        }

        /// <summary>
        /// Builds a test mode message with header and checksum. 
        /// Msg len is 5
        /// </summary>
        /// <param name="cmdId"> The command Id.</param>
        /// <param name="byte0"> Data byte</param>
        /// <returns>The message</returns>
        public static byte[] BuildRequest(MotorTestCommand cmdId, byte byte0)
        {
            //add checksum
            return ComputeChecksum(new byte[] { (byte)cmdId, 5, byte0, 0x00, 0x00 }, 2);
        }

        /// <summary>
        /// Builds a test mode message with header and checksum.  
        /// Msg len is 6
        /// </summary>
        /// <param name="cmdId"> The command Id.</param>
        /// <param name="byte0"> Data byte</param>
        /// <param name="byte1"> Data byte</param>
        /// <returns>The message</returns>
        public static byte[] BuildRequest(MotorTestCommand cmdId, byte byte0, byte byte1)
        {
            //add checksum
            return ComputeChecksum(new byte[] { (byte)cmdId, 6, byte0, byte1, 0x00, 0x00 }, 3);
        }

        /// <summary>
        /// Builds a test mode message with header and checksum.
        /// Override function to handle different methods for requesting entering test mode
        /// Msg Len is 10
        /// </summary>
        /// <returns>The message</returns>
        public static byte[] BuildEnterTestModeRequestMethodA()
        {
            // 0x71 is also the value of MotorTestCommand.REQUEST_FEATURE_REV, so GetCommandName
            // does not report this request's command byte as unknown.
            const byte cmdId = 0x71; //Method A test mode request
            // Ten bytes in all: the command, this length and the eight body bytes. The checksum
            // call at the end overwrites two of the body slots rather than adding bytes.
            const byte len = 0x0A; //Msg len
            //message body
            byte[] dataBody = { 2, 0, 0xA1, 0x53, 0xB8, 0, 0, 0x0d}; //Msg without cmdId, len, chksum A, and chksum B

            //final message
            byte[] result = { cmdId, 
                              len, 
                              dataBody[0], 
                              dataBody[1], 
                              dataBody[2], 
                              dataBody[3], 
                              dataBody[4], 
                              dataBody[5], 
                              dataBody[6],
                              dataBody[7] };           

            //add checksum
            return ComputeChecksum(result, 6);
        }

        /// <summary>
        /// Builds a test mode message with header and checksum. 
        /// Override function to handle different methods for requesting entering test mode
        /// Msg Len is 10
        /// </summary>
        /// <returns>The message</returns>
        public static byte[] BuildEnterTestModeRequestMethodB()
        {
            // Only this byte differs from method A. 0x61 is not a MotorTestCommand value, so
            // GetCommandName gives "Unknown cmd-61" for it.
            const byte cmdId = 0x61; //Method B test mode request
            // End offset 6 sends the checksum to result[7] and result[8], which hold the two zero
            // body bytes, so 0x0d stays the last byte. Method A has the same layout.
            const byte len = 0x0A; //Msg len
            //message body
            byte[] dataBody =  { 2, 0, 0xA1, 0x53, 0xB8, 0, 0, 0x0d}; //Msg without cmdId, len, chksum A, and chksum B

            //final message
            byte[] result = { cmdId, 
                              len, 
                              dataBody[0], 
                              dataBody[1], 
                              dataBody[2], 
                              dataBody[3], 
                              dataBody[4], 
                              dataBody[5], 
                              dataBody[6],
                              dataBody[7] };

            //add checksum
            return ComputeChecksum(result, 6);
        }

        /// <summary>
        /// This method determines the length of the expected response
        /// </summary>
        /// <returns>The expected response length of the given command.</returns>
        public static int GetExpectedLength(MotorTestCommand cmdId, ProtocolID protocolId = ProtocolID.PROTOCOL_TEST)
        {
            // The command is looked up first, so a command without an entry throws
            // KeyNotFoundException. A protocol whose integer value is above 1 throws
            // ArgumentOutOfRangeException. For REQUEST_CONTROL_REV, value 0 gives 8 and value 1
            // gives 9.
            return _commandsLength[cmdId][(int)protocolId];
        }

        /// <summary>
        /// This method determines the command log type
        /// </summary>
        /// <param name="cmdId"> The command Id.</param>
        /// <returns>The command log type of the given command</returns>
        public static SerialLogCommandType GetCommandLogType(MotorTestCommand cmdId)
        {
            // Throws KeyNotFoundException for REQUEST_FEATURE_REV, the one member without a log
            // category.
            return _commandsLogType[cmdId];
        }

        /// <summary>
        /// This method retrieves the name of the error code.
        /// </summary>
        /// <param name="errCode">The error code.</param>
        /// <returns>The name of the error code.</returns>
        public static string GetErrorName(byte errCode)
        {
            // IsDefined is given the raw byte, which matches the enum's byte base type, so
            // undefined codes are rejected before the dictionary cast and lookup.
            if (Enum.IsDefined(typeof(MotorErrorCodes), errCode)
                && _errorNames.ContainsKey((MotorErrorCodes)errCode))
            {
                // For example, 0x3f maps to NAK and returns "Parity, Framing or Checksum".
                return _errorNames[(MotorErrorCodes)errCode];
            }
            else
            {
                // Two upper-case hex digits, so a code of 0x12 gives "Unknown err-12". The
                // invariant culture keeps the text the same on every machine.
                return String.Format(CultureInfo.InvariantCulture, "Unknown err-{0:X2}", errCode);
            }
        }

        /// <summary>
        /// This method retrieves the name of command code.
        /// </summary>
        /// <param name="cmdCode">The command Id.</param>
        /// <returns>The name of the command code.</returns>
        public static string GetCommandName(byte cmdCode)
        {
            // Same byte-typed check as GetErrorName. Because command and error values overlap, a
            // defined result here does not show that the byte was sent as a command.
            if (Enum.IsDefined(typeof(MotorTestCommand), cmdCode))
            {
                return EnumUtils<MotorTestCommand>.GetEnumValue(cmdCode).ToString();
            }
            else
            {
                // For example, 0x61 gives "Unknown cmd-61".
                return String.Format(CultureInfo.InvariantCulture, "Unknown cmd-{0:X2}", cmdCode);
            }
        }

        /// <summary>
        /// Build test mode X13 Message
        /// </summary>
        /// <param name="command">X13 command</param>
        /// <param name="commandData">Command Data</param>
        public static byte[] BuildX13Message(MotorTestCommand command, byte[] commandData = null)
        {
            // Message layout: [0] command, [1] length, [2 .. dataSize+1] data, then two checksum
            // bytes.
            int dataSize = 0;
            int messageLength;
            int count;
            int messageIndex;

            // A null commandData is treated as no data, which gives a 4-byte message like the
            // one-argument BuildRequest.
            if (null != commandData)
            {
                dataSize = commandData.Length;
            }
            // Four extra bytes: command, length and the two checksum bytes.
            byte[] x13Message = new Byte[dataSize + 4];

            //format out the command packet
            x13Message[0] = Convert.ToByte(command);

            // For the two write commands the length byte is 8 whatever commandData holds. For
            // every other command it is the real array length.
            if ((MotorTestCommand.WRITE_FLASH_MEMORY == command) || (MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY == command))
            {
                x13Message[1] = 0x08; //fixed length of 8 for write flash/eeprom command
            }
            else
            {
                // Convert.ToByte throws OverflowException when dataSize + 4 exceeds 255, that is,
                // for more than 251 data bytes.
                x13Message[1] = Convert.ToByte(dataSize + 4);
            }

            //copy the message
            messageIndex = 2;
            // After the loop messageIndex equals dataSize + 2, the first slot after the data,
            // which is where the checksum starts.
            for (count = 0; count < dataSize; count++)
            {
                x13Message[count + 2] = commandData[count];
                messageIndex++;
            }

            //compute the checksum
            messageLength = dataSize + 1;
            // messageLength is dataSize + 1, the same value the BuildRequest overloads pass (1, 2
            // or 3 for 0, 1 or 2 data bytes). Example: 3 data bytes give a 7-byte array with
            // length byte 7, messageLength 4 and the checksum in [5] and [6].
            IntegrityVerification.ComputeChecksum(x13Message, messageLength, ref x13Message[messageIndex], ref x13Message[messageIndex + 1]);
            // The checksum is written into this same array through the ref arguments, so the array
            // is complete when returned.
            return x13Message;
        }

        /// <summary>
        /// Computes and add the checksum to the buffer
        /// </summary>
        /// <param name="buffer">The buffer which contains data for checksum computation</param>
        /// <param name="bufferEndOffset">The buffer offset the checksum computation goes up to.</param>
        /// <returns>Checksum</returns>
        private static byte[] ComputeChecksum(byte[] buffer, int bufferEndOffset)
        {
            // The checksum bytes go to bufferEndOffset + 1 and + 2, so the buffer needs at least
            // bufferEndOffset + 3 bytes. Forming the ref element references throws
            // IndexOutOfRangeException before the service is called if it is shorter. The
            // BuildRequest overloads pass 1, 2 and 3 for their 4-, 5- and 6-byte buffers, which
            // fills the last two slots.
            IntegrityVerification.ComputeChecksum(buffer, bufferEndOffset,
                                       ref buffer[bufferEndOffset + 1],
                                       ref buffer[bufferEndOffset + 2]);
            // Returns the same array it was given, now holding the checksum, not a copy.
            return buffer;
        }

        private static IIntegrityVerification IntegrityVerification
        {
            get
            {
                // Fetched on the first checksum only, so ServiceLocator.Current must already have
                // a provider able to resolve IIntegrityVerification before any request is built.
                if (null == _integrityVerification)
                {
                    // A resolved instance is kept for the rest of the process, so registering a
                    // different implementation afterwards has no effect here.
                    _integrityVerification = ServiceLocator.Current.GetInstance<IIntegrityVerification>();
                }

                return _integrityVerification;
            }
        }
    }
}
