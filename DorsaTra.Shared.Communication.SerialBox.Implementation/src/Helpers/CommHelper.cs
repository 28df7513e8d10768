/*
 * Sends one request frame over the serial port and collects its reply through two entry points:
 * SendRequest for test-mode commands and SendDSIRequest for frames whose command byte sits at
 * index 4. Both log the sent bytes and take the reply length from the protocol tables unless one
 * is passed in. Both lengthen the read timeout for long replies and then check the reply for
 * completeness and checksum. A complete reply with a bad checksum is replaced by a fixed five-byte
 * error frame, and a missing or short reply gives null, so callers tell the outcomes apart by
 * null, a leading 0x21, or data. The checksum service is resolved through the service locator on
 * first use and kept in a static field.
 */
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Models;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using static DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols.TestModeProtocol;
using static DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers.SerialLogHelper;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers
{
    internal class CommHelper
    {
        /// <summary>
        /// Filled into slot {1} of each command's text placeholder when a sent frame is written to
        /// the serial log.
        /// </summary>
        private const string COMMAND_LOG_TERMINATION = "Command";
        /// <summary>
        /// Stays null until the IntegrityVerification property is first read, then holds the
        /// resolved service for all later calls.
        /// </summary>
        private static IIntegrityVerification _integrityVerification;

        /// <summary>
        /// An expectedFirstByte of 0xFF selects a single read that stops at an 0x21 byte; any other
        /// value makes the reader drop incoming bytes until that value appears. An rspLength of 0
        /// means the length is looked up from the request's first byte. Returns null for the reboot
        /// command and for a missing or incomplete reply.
        /// </summary>
        public static byte[] SendRequest(IAppLogger logger, ICommSerialPort serialPort, byte[] requestBuffer, byte expectedFirstByte = (byte)0xFF,
            int rspLength = 0, CommandMetadata cmdMetadata = null, int rxDelay = Constants.PORT_READ_TIMEOUT)
        {
            if (cmdMetadata != null)
            {
                LogTxToSerial(cmdMetadata.CommandText, cmdMetadata.TextPlaceholder, requestBuffer, cmdMetadata.CommandType);
            }

            string str = Extensions.ToCommaSeparatedHexString<byte>(requestBuffer, requestBuffer.Length, 2);
            logger.Log(LogTypes.All, LogLevels.Verbose, "SB", "TX: " + str, (Exception)null, "");
            serialPort.Write(requestBuffer, requestBuffer.Length);

            if (requestBuffer[0] == 0x72) //reboot motor command
            {
                //give the serial box a moment after the reboot command, then clear the port; no response is expected
                Thread.Sleep(100);
                serialPort.Purge(PurgeScope.RX); //clear the port
                // Callers sending 0x72 therefore always get null, the same value that signals a
                // missing reply.
                return null;
            }

            //ReSharper disable once InconsistentNaming
            int MaxExpectedResponseLength = rspLength == 0 ? TestModeProtocol.GetExpectedLength((MotorTestCommand)requestBuffer[0], ProtocolID.PROTOCOL_TEST) : rspLength;

            //Large responses get a longer timeout: (bytes * 2.08ms/byte) + 117ms + safety margin of 100ms
            if (MaxExpectedResponseLength > 50)
                rxDelay = (int)(MaxExpectedResponseLength * 2.08) + 117 + 100;

            // Deadline for the search loop is the send time plus rxDelay. For a 100-byte expected
            // reply, rxDelay becomes (int)(100*2.08)+117+100 = 208+217 = 425 ms; at 50 bytes or
            // fewer the passed rxDelay is kept unchanged.
            long sendTimeMilliseconds = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
            var expireTimeMilliseconds = sendTimeMilliseconds + rxDelay;

            // responseBuffer receives each raw chunk, while rspStorage gathers only the bytes from
            // the expected first byte onward. rspStorage is at least 8 long so it can hold the
            // battery-poll reply, whose target is set to 8 below.
            byte[] responseBuffer = new byte[MaxExpectedResponseLength];
            byte[] rspStorage = new byte[Math.Max(MaxExpectedResponseLength, 8)];
            var totalRespBytesRead = 0;

            if (expectedFirstByte != 0xFF)
            { //NON-DEV BLOCK...
                // Stays false until the expected first byte shows up; bytes before it are dropped
                // and not counted.
                bool foundFirstByte = false;
                int responseStorageIdx = 0;
                // Ends when enough bytes are stored or the deadline passes. Each Read waits up to
                // 100 ms, so the deadline is checked again after every chunk.
                while (totalRespBytesRead < MaxExpectedResponseLength && new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds() < expireTimeMilliseconds)
                {
                    // A fresh buffer on each pass means responseBuffer only ever holds the latest
                    // chunk, never the assembled reply.
                    responseBuffer = new byte[MaxExpectedResponseLength];
                    int respBytesRead = serialPort.Read(responseBuffer, MaxExpectedResponseLength - totalRespBytesRead, 100);

                    //look for the first part of the response, before storing it
                    if (!foundFirstByte)
                    {
                        // Example: with expected first byte 0x41 and a chunk 00 41 05 09, the code
                        // stores 41 05 09 and counts 3. Once the first byte is found, every later
                        // byte in the chunk is kept, whatever its value.
                        for (int i = 0; i < respBytesRead; i++)
                        {
                            //The *real* expected response could start anywhere in this chunk of bytes
                            if (foundFirstByte || expectedFirstByte == responseBuffer[i])
                            {
                                rspStorage[responseStorageIdx++] = responseBuffer[i];
                                totalRespBytesRead++;
                                foundFirstByte = true;
                            }
                        }
                    }
                    else
                    {
                        //No block copy overlap. Use memcpy
                        Array.Copy(responseBuffer, 0, rspStorage, responseStorageIdx, respBytesRead);
                        // Index and running total move together, so they stay equal throughout
                        // this block.
                        responseStorageIdx += respBytesRead;
                        totalRespBytesRead += respBytesRead;
                    }

                    // A five-byte chunk that starts with 0x21 and has a valid checksum is taken as
                    // the MELVAVEL's error reply and returned at once. This happens before the RX
                    // serial log and the completeness check, and the error code is at index 2.
                    if (respBytesRead == 5 && responseBuffer[0] == 0x21)
                    {
                        if (IntegrityVerification.IsChecksumValid(responseBuffer.Take(respBytesRead > 4 ? 5 : respBytesRead).ToArray()))
                        {
                            logger.Log(LogTypes.All, LogLevels.Info, Resources.LOGGING_MODULE_NAME, String.Format("Cmd '{0}' rcvd an error rsp-'{1}'", GetCommandName(requestBuffer[0]), GetErrorName(responseBuffer[2])), (Exception)null, "");
                            return responseBuffer;  //bail out. MELVAVEL cannot understand the request command and return NACK
                        }
                    }

                    // Tested on the assembled storage, not the chunk. A stored reply that starts
                    // 0x77 with 8 as its second byte ends the loop once 8 bytes are held, instead
                    // of waiting for the table length or the deadline.
                    if (respBytesRead > 0 && rspStorage[0] == 0x77 && rspStorage[1] == 8)  //this is a battery poll command, save time and comp the larger size
                    {
                        MaxExpectedResponseLength = 8;
                    }
                } //while

                // The assembled reply is copied back into responseBuffer only when the first byte
                // was found, since the rest of the method reads responseBuffer.
                if (foundFirstByte)
                {
                    Array.Copy(rspStorage, 0, responseBuffer, 0, totalRespBytesRead);
                }
                else
                {
                    // When nothing matched, the bytes counted so far are logged as received.
                    str = Extensions.ToCommaSeparatedHexString<byte>(responseBuffer, totalRespBytesRead, 2);
                    logger.Log(LogTypes.All, LogLevels.Verbose, "SB", "RX: " + str, (Exception)null, "");
                }
            }
            else
            {//DEV BLOCK...
                // Dev path: one read for the whole expected length with the full rxDelay timeout,
                // passing 0x21 as the termination byte.
                totalRespBytesRead = serialPort.Read(responseBuffer, MaxExpectedResponseLength, 0x21, timeoutMs: rxDelay);
            }


            // Serial-log entries are written only for commands sent with metadata and only when
            // something came back; the whole buffer length is logged, not just the bytes read.
            if (totalRespBytesRead > 0 && cmdMetadata != null)
            {
                LogRxToSerial(responseBuffer, cmdMetadata.CommandType);
            }

            str = Extensions.ToCommaSeparatedHexString<byte>(responseBuffer, totalRespBytesRead, 2);
            logger.Log(LogTypes.All, LogLevels.Verbose, "SB", "RX: " + str, (Exception)null, "");

            // For a 0x49 reply, byte 1 is the length the MELVAVEL reports; the buffer is trimmed or
            // grown to that length and the expected length follows it, so the completeness test
            // compares against the reported length. Example: expected 40 and reply 49 20 ... gives
            // a 32-byte buffer and a target of 32.
            if (responseBuffer[0] == 0x49)   //'I' #define DebugTrace 0x49
            {
                //Resize the array to what the MELVAVEL said it was really sending back.  Resize allocates new memory and
                // copies the contents to the reallocated array
                if (responseBuffer.Length >= 2 && MaxExpectedResponseLength != responseBuffer[1])
                {
                    MaxExpectedResponseLength = responseBuffer[1];
                    Array.Resize(ref responseBuffer, responseBuffer[1]);
                }
            }

            // A reply counts as received only when its byte count matches the expected length
            // exactly; fewer bytes fall through to the warning branch.
            if (totalRespBytesRead == MaxExpectedResponseLength)
            {
                // Replies shorter than four bytes are returned without a checksum check.
                if (totalRespBytesRead < 4)
                    return responseBuffer;
                // We don't compute checksum for LOG commands, or multi-part (>1) packet responses (need to accumulate that entire command response to sum)
                if (cmdMetadata != null || responseBuffer[0] == 'N' || responseBuffer[0] == 'w')
                    return responseBuffer;

                // The whole reply, including its checksum bytes, is passed to the validator.
                if (IntegrityVerification.IsChecksumValid(responseBuffer))
                    return responseBuffer;
                else
                {
                    logger.Log(LogTypes.All, LogLevels.Exception, "SB", $"The integrity check of the response for command '{requestBuffer[0]:X2}' failed.", null, "");

                    //If the checksum is bad, return a 5 byte NACK with ERR_BAD_CHECKSUM.
                    responseBuffer = new byte[5];
                    // The substitute frame has the shape of a real MELVAVEL error reply (lead byte
                    // 0x21, length 5, code at index 2), so callers handle it like any other NACK.
                    responseBuffer[0] = 0x21; //Error response indicator
                    responseBuffer[1] = 0x05; //Message Length
                    responseBuffer[2] = 0x3F; //ERR_BAD_CHESUM
                    responseBuffer[3] = 0xED; //Low-byte of Checksum
                    responseBuffer[4] = 0xAC; //High-byte of Checksum
                    return responseBuffer;
                }
            }
            else
            {
                var str2 = "No rsp (or incomplete rsp) rcvd for cmd ";
                // The warning names the command from the test-mode table when no metadata was
                // given. With metadata, it uses the PDIM command enum when the byte is defined
                // there, and otherwise the hex byte, such as 0x5A.
                if (cmdMetadata == null)
                {
                    str2 += "'" + GetCommandName(requestBuffer[0]) + "'";
                }
                else if (Enum.IsDefined(typeof(CommSerialBox.PDIMCommandsIDs), requestBuffer[0]))
                {
                    str2 += String.Format("'{0}'", (CommSerialBox.PDIMCommandsIDs)requestBuffer[0]);
                }
                else
                {
                    str2 += "0x" + requestBuffer[0].ToString("X2");
                }

                logger.Warn(LogTypes.All, Resources.LOGGING_MODULE_NAME, str2, "");
                return null;
            }
        }

        /// <summary>
        /// Follows the same flow as SendRequest but without the first-byte search. The command byte
        /// is read from index 4 for the length lookup and the error name. An expectedResponse of 0
        /// means the AirKom V2 table supplies the length.
        /// </summary>
        public static byte[] SendDSIRequest(IAppLogger logger, ICommSerialPort serialPort, byte[] requestBuffer,
            int expectedResponse = 0, CommandMetadata cmdMetadata = null, int rxDelay = Constants.PORT_READ_TIMEOUT)
        {
            if (cmdMetadata != null)
            {
                LogTxToSerial(cmdMetadata.CommandText, cmdMetadata.TextPlaceholder, requestBuffer, cmdMetadata.CommandType);
            }

            string str = Extensions.ToCommaSeparatedHexString<byte>(requestBuffer, requestBuffer.Length, 2);
            logger.Log(LogTypes.All, LogLevels.Verbose, "SB", "TX: " + str, (Exception)null, "");
            serialPort.Write(requestBuffer, requestBuffer.Length);

            int rspLength = expectedResponse == 0 ? AirKomProtocolV2.GetExpectedLength((AirKomProtocolV2.AirKomV2Command)requestBuffer[4]) : expectedResponse;

            // Uses the same long-reply timeout formula as SendRequest; for example, 60 bytes gives
            // (int)124.8+217 = 124+217 = 341 ms.
            if (rspLength > 50)
                rxDelay = (int)(rspLength * 2.08) + 117 + 100;


            byte[] responseBuffer = new byte[rspLength];


            int totalRespBytesRead;
            // A single read bounded by rspLength and rxDelay that stops early at an 0x21 byte.
            totalRespBytesRead = serialPort.Read(responseBuffer, rspLength, timeoutMs: rxDelay, errorMarker: 0x21);

            if (totalRespBytesRead > 0 && cmdMetadata != null)
            {
                LogRxToSerial(responseBuffer, cmdMetadata.CommandType);
            }

            // An 0x21 at index 4 marks an error reply. It is returned as read, before the
            // completeness and checksum checks, with the error name taken from index 2.
            if (responseBuffer[4] == 0x21)
            {
                logger.Log(LogTypes.All, LogLevels.Info, Resources.LOGGING_MODULE_NAME, String.Format("Cmd '{0}' rcvd an error rsp-'{1}'", GetCommandName(requestBuffer[4]), GetErrorName(responseBuffer[2])), (Exception)null, "");
                return responseBuffer;  //bail out. MELVAVEL cannot understand the request command and return NACK
            }

            if (totalRespBytesRead == rspLength)
            {
                str = Extensions.ToCommaSeparatedHexString<byte>(responseBuffer, responseBuffer.Length, 2);
                logger.Log(LogTypes.All, LogLevels.Verbose, "SB", "RX: " + str, (Exception)null, "");

                // For a complete reply of four bytes or more, the checksum is validated over every
                // byte except the last; a reply that fails is replaced by the five-byte error
                // frame.
                if (totalRespBytesRead >= 4 && !IntegrityVerification.IsChecksumValid(responseBuffer.Take(responseBuffer.Length - 1).ToArray()))
                {
                    logger.Log(LogTypes.All, LogLevels.Exception, "SB", $"The integrity check of the response for command '{requestBuffer[4]:X2}' failed.", null, "");

                    //If the checksum is bad, return a 5 byte NACK with ERR_BAD_CHECKSUM.
                    responseBuffer = new byte[5];
                    responseBuffer[0] = 0x21; //Error response indicator
                    responseBuffer[1] = 0x05; //Message Length
                    responseBuffer[2] = 0x3F; //ERR_BAD_CHESUM
                    responseBuffer[3] = 0xED; //Low-byte of Checksum
                    responseBuffer[4] = 0xAC; //High-byte of Checksum
                }

                return responseBuffer;
            }
            // Any other byte count, including a partial read, is reported as no response and
            // returns null.
            logger.Warn(LogTypes.All, Resources.LOGGING_MODULE_NAME, "No rsp rcvd for command '" + GetCommandName(requestBuffer[4]) + "'", "");
            return null;
        }

        /// <summary>
        /// Used to Log Serial TX Event
        /// </summary>
        /// <param name="commandName">Command Name</param>
        /// <param name="data">Data Bytes Buffer</param>
        public static void LogTxToSerial(string commandName, string textPlaceholder, Byte[] data, SerialLogCommandType cmdType)
        {
            // textPlaceholder is a composite format string: {0} receives the command text, {1} the
            // word Command, and {2} the comma-separated hex of the whole frame, so a placeholder
            // of "{1} {0}" yields Command followed by the command text.
            string newMessage = string.Format(CultureInfo.InvariantCulture, textPlaceholder, commandName, COMMAND_LOG_TERMINATION, data.ToCommaSeparatedHexString(data.Length));
            Log(new SerialLogEntity
            {
                DateTime = DateTime.Now,
                Message = newMessage,
                SerialLogType = SerialLogType.Send,
                SerialLogCommandType = cmdType
            });
        }

        /// <summary>
        /// Used to Log Serial RX Event
        /// </summary>
        /// <param name="data">Data Bytes Buffer</param>
        public static void LogRxToSerial(Byte[] data, SerialLogCommandType cmdType)
        {
            // Replies are always prefixed with "Response: " and logged at their full array length.
            Log(new SerialLogEntity
            {
                DateTime = DateTime.Now,
                Message = "Response: " + data.ToCommaSeparatedHexString(data.Length),
                SerialLogType = SerialLogType.Received,
                SerialLogCommandType = cmdType
            });
        }

        private static IIntegrityVerification IntegrityVerification
        {
            get
            {
                // Resolved from the service locator on first access and reused for the life of the
                // process, so the registration must exist before the first checksum check.
                if (null == _integrityVerification)
                {
                    _integrityVerification = ServiceLocator.Current.GetInstance<IIntegrityVerification>();
                }

                return _integrityVerification;
            }
        }
    }
}
