/*
 * Declares the constants and Platform Invoke entry points that let managed code drive readers
 * through the native FEISC.dll. Every call goes straight to the native library and returns its
 * Int32 result unchanged, with no wrapping or translation. Most calls take a reader handle and a
 * bus address and exchange data through caller-allocated Byte arrays. FEISC_NewReader returns an
 * Int32 that matches the iReaderHnd parameter taken by the other calls. FEISC_DeleteReader takes
 * that same handle back. The event-type constants feed FEISC_EVENT_INIT, which
 * FEISC_AddEventHandler and FEISC_DelEventHandler receive.
 */
using System;
using System.Runtime.InteropServices;

namespace MELVAVEL.Shared.Communication.Nfc.Feig.Implementation
{
    /// <summary>
    /// Holds no state of its own; all reader state lives in the native library behind the Int32
    /// handles. Binding to FEISC.dll happens lazily. A missing DLL surfaces as DllNotFoundException
    /// on the first call. A missing export surfaces as EntryPointNotFoundException on the first
    /// call of that method, not when the class loads.
    /// </summary>
    internal static class FeIscNativeMethods
    {
        #region Event Types

        /// <summary>
        /// The values 1 to 5 form one code space. They are meant for the FEISC_EVENT_INIT fields.
        /// </summary>
        internal const Int32 FEISC_THREAD_ID  = 1;
        internal const Int32 FEISC_WND_HWND   = 2;
        internal const Int32 FEISC_CALLBACK   = 3;
        internal const Int32 FEISC_EVENT      = 4;
        internal const Int32 FEISC_CALLBACK_2 = 5;

        /// <summary>
        /// These reuse the values 1 to 4 from the group above. A bare number therefore doesn't tell
        /// which group it came from, and a caller must know which field it is filling.
        /// </summary>
        internal const Int32 FEISC_PRT_EVENT     = 1;
        internal const Int32 FEISC_SNDPRT_EVENT  = 2;
        internal const Int32 FEISC_RECPRT_EVENT  = 3;
        internal const Int32 FEISC_SCANNER_EVENT = 4;


        /// <summary>
        /// Passed across the boundary field by field in declaration order, since a C# struct
        /// defaults to sequential layout. Reordering, removing or retyping a field shifts every
        /// later field as the native side sees it. For example, turning Use into a ulong would move
        /// Msg from offset 4 to offset 8.
        /// </summary>
        internal struct FEISC_EVENT_INIT
        {
            public uint Use;
            public uint Msg;
            public uint Flag;
            public Int32 Method;

            /// <summary>
            /// Sets all four fields in one step. A struct created with new FEISC_EVENT_INIT()
            /// instead has every field zero, including Method, and zero matches none of the
            /// constants above.
            /// </summary>
            public FEISC_EVENT_INIT (uint use, uint msg, uint flag, Int32 method)
            {
                Use = use;
                Msg = msg;
                Flag = flag;
                Method = method;
            }
        };

        #endregion


        #region DLL FEISC.DLL

        #region Global Functions

        /// <summary>
        /// All failure codes here are negative and are grouped in blocks by their tens and
        /// hundreds. The blocks are general and list errors from -4000, handle errors from -4020,
        /// protocol errors from -4030, parameter errors from -4050, plugin errors from -4060,
        /// buffer errors at -4070 and task errors from -4080. The numbering has gaps, so the codes
        /// aren't a contiguous range.
        /// </summary>
        internal const Int32 FEISC_ERR_NEWREADER_FAILURE = -4000;
        internal const Int32 FEISC_ERR_EMPTY_LIST        = -4001;
        internal const Int32 FEISC_ERR_POINTER_IS_NULL   = -4002;
        internal const Int32 FEISC_ERR_NO_MORE_MEM       = -4003;
        internal const Int32 FEISC_ERR_UNKNOWN_COMM_PORT = -4004;
        internal const Int32 FEISC_ERR_UNSUPPORTED_FUNCTION = -4005;
        internal const Int32 FEISC_ERR_NO_USB_SUPPORT = -4006;
        internal const Int32 FEISC_ERR_OLD_FECOM        = -4007;
        internal const Int32 FEISC_ERR_NO_VALUE         = -4010;
        internal const Int32 FEISC_ERR_UNKNOWN_HND       = -4020;
        internal const Int32 FEISC_ERR_HND_IS_NULL       = -4021;
        internal const Int32 FEISC_ERR_HND_IS_NEGATIVE   = -4022;
        internal const Int32 FEISC_ERR_NO_HND_FOUND      = -4023;
        internal const Int32 FEISC_ERR_PORTHND_IS_NEGATIVE = -4024;
        internal const Int32 FEISC_ERR_HND_UNVALID        = -4025;


        internal const Int32 FEISC_ERR_PROTLEN         = -4030;
        internal const Int32 FEISC_ERR_CHECKSUM        = -4031;
        internal const Int32 FEISC_ERR_BUSY_TIMEOUT    = -4032;
        internal const Int32 FEISC_ERR_UNKNOWN_STATUS  = -4033;
        internal const Int32 FEISC_ERR_NO_RECPROTOCOL  = -4034;
        internal const Int32 FEISC_ERR_CMD_BYTE        = -4035;
        internal const Int32 FEISC_ERR_TRANSCEIVE      = -4036;
        internal const Int32 FEISC_ERR_REC_BUS_ADR     = -4037;

        internal const Int32 FEISC_ERR_UNKNOWN_PARAMETER      = -4050;
        internal const Int32 FEISC_ERR_PARAMETER_OUT_OF_RANGE = -4051;
        internal const Int32 FEISC_ERR_ODD_PARAMETERSTRING    = -4052;
        internal const Int32 FEISC_ERR_UNKNOWN_ERRORCODE      = -4053;
        internal const Int32 FEISC_ERR_UNSUPPORTED_OPTION     = -4054;
        internal const Int32 FEISC_ERR_UNKNOWN_EPC_TYPE       = -4055;

        internal const Int32 FEISC_ERR_NO_PLUGIN       = -4060;
        internal const Int32 FEISC_ERR_PLUGIN_PRESENT  = -4061;
        internal const Int32 FEISC_ERR_UNKNOWN_PLUGIN_ID = -4062;
        internal const Int32 FEISC_ERR_PI_BUILD_DATA   = -4063;
        internal const Int32 FEISC_ERR_PI_BUILD_FRAME  = -4064;
        internal const Int32 FEISC_ERR_PI_SPLIT_FRAME  = -4065;
        internal const Int32 FEISC_ERR_PI_SPLIT_DATA   = -4066;

        internal const Int32 FEISC_ERR_BUFFER_OVERFLOW = -4070;

        internal const Int32 FEISC_ERR_TASK_STILL_RUNNING = -4080;
        internal const Int32 FEISC_ERR_TASK_NOT_STARTED   = -4081;
        internal const Int32 FEISC_ERR_TASK_TIMEOUT = -4082;
        internal const Int32 FEISC_ERR_TASK_SOCKET_INIT = -4083;
        internal const Int32 FEISC_ERR_TASK_BUSY = -4084;
        internal const Int32 FEISC_ERR_THREAD_CANCEL_ERROR = -4085;


        /// <summary>
        /// Every import uses the default marshaling. Each Byte travels as one unsigned byte, so a
        /// larger value must be cast first and is truncated; for example, (Byte)300 becomes 44 in
        /// an unchecked context. A Byte[] is pinned and passed as a pointer to its first element,
        /// so native writes land directly in the array. A null array passes a null pointer.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x18_Destroy (Int32 iReaderHnd, Byte cBusAdr, Byte cMode, Byte cLen,
                                                        Byte[] cEPC,  Byte[] cPW);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x1A_Halt (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x1B_ResetQuietBit (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x1C_EASRequest (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x21_ReadBuffer (Int32 iReaderHnd, Byte cBusAdr, Byte cSets, Byte cTrData,
                                                           ref Byte cRecSets, Byte[] cRecDataSets, Int32 iDataType);

        /// <summary>
        /// Unlike 0x21, the set counts here are Int32 and the transmit data is an array rather than
        /// a single Byte. The two overloads are therefore not interchangeable.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x22_ReadBuffer (Int32 iReaderHnd, Byte cBusAdr, Int32 iSets, Byte[] cTrData,
                                                           ref Int32 iRecSets, Byte[] cRecDataSets, Int32 iDataType);

        /// <summary>
        /// Three separate output arrays are filled in one call. Each must be allocated by the
        /// caller before the call, because no length is passed for any of them.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x31_ReadDataBufferInfo (Int32 iReaderHnd, Byte cBusAdr, Byte[] cTabSize,
                                                                   Byte[] cTabStart, Byte[] cTabLen, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x32_ClearDataBuffer (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x33_InitBuffer (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x52_GetBaud (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x55_StartFlashLoader (Int32 iReaderHnd);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x55_StartFlashLoaderEx (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x63_CPUReset (Int32 iReaderHnd, Byte cBusAdr);

        /// <summary>
        /// cVersion is an output buffer whose size is never passed to native code. It must be
        /// allocated large enough before the call, or the native write runs past the array.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x65_SoftVersion (Int32 iReaderHnd, Byte cBusAdr, Byte[] cVersion, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x66_ReaderInfo (Int32 iReaderHnd, Byte cBusAdr, Byte cMode, Byte[] cVersion, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x69_RFReset (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x6A_RFOnOff (Int32 iReaderHnd, Byte cBusAdr, Byte cRF);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x6C_SetNoiseLevel (Int32 iReaderHnd, Byte cBusAdr, Byte[] cLevel, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x6D_GetNoiseLevel (Int32 iReaderHnd, Byte cBusAdr, Byte[] cLevel, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x6E_RdDiag (Int32 iReaderHnd, Byte cBusAdr, Byte cMode, Byte[] cData);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x6F_AntennaTuning (Int32 iReaderHnd, Byte cBusAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x71_SetOutput (Int32 iReaderHnd, Byte cBusAdr, Int32 iOS, Int32 iOSF, Int32 iOSTime, 
                                                          Int32 iOutTime);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x72_SetOutput (Int32 iReaderHnd, Byte cBusAdr, Byte cMode, Byte cOutN, Byte cRecords);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x74_ReadInput (Int32 iReaderHnd, Byte cBusAdr, ref Byte cInput);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x75_AdjAntenna (Int32 iReaderHnd, Byte cBusAdr, Byte[] cLevel, Int32 iDataType);

        /// <summary>
        /// Reads into cConfBlock in place, and the array carries no length, so the caller sizes it
        /// beforehand. 0x81 below writes from an array of the same shape, so a block read here can
        /// be edited and written back through the same cConfAdr.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x80_ReadConfBlock (Int32 iReaderHnd, Byte cBusAdr, Byte cConfAdr, 
                                                              Byte[] cConfBlock, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x81_WriteConfBlock (Int32 iReaderHnd, Byte cBusAdr, Byte cConfAdr, 
                                                               Byte[] cConfBlock, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x82_SaveConfBlock (Int32 iReaderHnd, Byte cBusAdr, Byte cConfAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x83_ResetConfBlock (Int32 iReaderHnd, Byte cBusAdr, Byte cConfAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x84_SetCFGMemLoc (Int32 iReaderHnd, Byte cBusAdr, Byte cMemAdr);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x85_SetSysTimer (Int32 iReaderHnd, Byte cBusAdr, Byte[] cTime, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x86_GetSysTimer (Int32 iReaderHnd, Byte cBusAdr, Byte[] cTime, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x87_SetSystemDate (Int32 iReaderHnd, Byte cBusAdr, Byte cCentury, Byte cYear, 
                                                               Byte cMonth, Byte cDay, Byte cTimezone, Byte cHour, 
                                                              Byte cMinute, Int32 iMilliSecond);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0x88_GetSystemDate (Int32 iReaderHnd, Byte cBusAdr, ref Byte cCentury, ref Byte cYear, 
                                                               ref Byte cMonth, ref Byte cDay, ref Byte cTimezone, ref Byte cHour, 
                                                               ref Byte cMinute, ref Int32 iMilliSecond);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xA0_RdLogin (Int32 iReaderHnd, Byte cBusAdr, Byte[] cRd_PW, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xA2_WriteMifareKeys (Int32 iReaderHnd, Byte cBusAdr, Byte cType, Byte cAdr, 
                                                                Byte[] cKey, Int32 iDataType);

        /// <summary>
        /// iRspLen is passed by ref, so the native side can write the actual response length back
        /// into the caller's variable. After the call, only that many bytes of cRspData should be
        /// read.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xB0_ISOCmd (Int32 iReaderHnd, Byte cBusAdr, Byte[] cReqData, Int32 iReqLen, 
                                                       Byte[] cRspData, ref Int32 iRspLen, Int32 iDataType);

        /// <summary>
        /// Here iRspLen is passed by value, so no length comes back through it, unlike 0xB0 and
        /// 0xBF.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xB1_ISOCustAndPropCmd (Int32 iReaderHnd, Byte cBusAdr, Byte cMfr, Byte[] cReqData, 
                                                       Int32 iReqLen, Byte[] cRspData, Int32 iRspLen, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xB2_ISOCmd (Int32 iReaderHnd, Byte cBusAdr, Byte[] cReqData, Int32 iReqLen, 
                                                       Byte[] cRspData, Int32 iRspLen, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xB3_EPCCmd (Int32 iReaderHnd, Byte cBusAdr, Byte[] cReqData, Int32 iReqLen, 
                                                       Byte[] cRspData, Int32 iRspLen, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xBD_ISOTranspCmd (Int32 iReaderHnd, Byte cBusAdr, Int32 iMode, Int32 iRspLength, Byte[] cReqData,
                                                              Int32 iReqLen, Byte[] cRspData, Int32 iRspLen, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xBE_ISOTranspCmd (Int32 iReaderHnd, Byte cBusAdr, Int32 iMode, Int32 iRspLength, Byte[] cReqData,
                                                              Int32 iReqLen, Byte[] cRspData, Int32 iRspLen, Int32 iDataType);

        /// <summary>
        /// Differs from 0xBD and 0xBE only in taking iRspLen by ref, which lets the native side
        /// report the received length back.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_0xBF_ISOTranspCmd (Int32 iReaderHnd, Byte cBusAdr, Int32 iMode, Int32 iRspLength, Byte[] cReqData,
                                                              Int32 iReqLen, Byte[] cRspData, ref Int32 iRspLen, Int32 iDataType);

        /// <summary>
        /// pInit is passed by value, so the native side gets a copy of the four fields. Later
        /// changes to the caller's struct don't reach the registered handler. FEISC_DelEventHandler
        /// below receives its struct the same way.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_AddEventHandler (Int32 iReaderHnd, FEISC_EVENT_INIT pInit);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_BuildSendProtocol (Int32 iReaderHnd, Byte cBusAdr, Byte cCmdByte,
                                                             Byte[] cSendData, Int32 iDataLen, Byte[] cSendProt,
                                                             Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_DeleteReader (Int32 iReaderHnd);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_DelEventHandler (Int32 iReaderHnd, FEISC_EVENT_INIT pInit);

        /// <summary>
        /// Returns nothing, so there is no status to check. cVersion must be allocated beforehand
        /// because its size isn't passed.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern void FEISC_GetDLLVersion (Byte[] cVersion);

        /// <summary>
        /// The text arrives as raw bytes in cErrorText. The caller must decode them into a string
        /// and trim at the first zero byte, since the unused tail of the array keeps whatever it
        /// held.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetErrorText (Int32 iErrorCode, Byte[] cErrorText);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetLastError (Int32 iReaderHnd, ref Int32 iErrorCode, Byte[] cErrorText);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetLastRecProt (Int32 iReaderHnd, Byte[] cRecProt, Int32 iDataType);

        /// <summary>
        /// Returns a length as an Int32. A caller can use it to size the buffer given to
        /// FEISC_GetLastRecProt before fetching the protocol itself.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetLastRecProtLen (Int32 iReaderHnd);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetLastSendProt (Int32 iReaderHnd, Byte[] cSendProt, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetLastState (Int32 iReaderHnd, Byte[] cStateText);

        /// <summary>
        /// Takes only an Int32 and returns one. The reader list is walked one value per call rather
        /// than returned as an array.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetReaderList (Int32 iNext);

        /// <summary>
        /// Both the parameter name and the value travel as byte buffers, so the caller encodes the
        /// name into bytes and decodes the value from them. FEISC_SetReaderPara below uses the same
        /// two-buffer shape in the other direction.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetReaderPara (Int32 iReaderHnd, Byte[] cPara, Byte[] cValue);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_GetStatusText (Byte ucStatus, Byte[] cStatusText);

        /// <summary>
        /// Takes a port handle and returns an Int32 reader handle, which the other calls accept as
        /// iReaderHnd. The constants FEISC_ERR_PORTHND_IS_NEGATIVE and FEISC_ERR_NEWREADER_FAILURE
        /// are among the values it may be compared against.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_NewReader (Int32 iPortHnd);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_Receive (Int32 iReaderHnd, Byte[] cRecProt, Int32 iRecLen, Int32 iDataType);

        /// <summary>
        /// Takes both a send buffer and a receive buffer with their lengths. It therefore covers in
        /// one call what FEISC_Transmit and FEISC_Receive split into two.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_SendTransparent (Int32 iReaderHnd, Byte[] cSendProt, Int32 iSendLen, Byte[] cRecProt,
                                                            Int32 iRecLen, Int32 iCheckSum, Int32 iDataType);

        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_SetReaderPara (Int32 iReaderHnd, Byte[] cPara, Byte[] cValue);

        /// <summary>
        /// cRecProt and iRecLen describe the received frame going in. cRecData and iDataLen
        /// describe where the extracted data is written, so cRecData must be allocated with at
        /// least iDataLen bytes.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_SplitRecProtocol (Int32 iReaderHnd, Byte[] cRecProt, Int32 iRecLen, 
                                                            Byte cBusAdr, Byte cCmdByte, Byte[] cRecData, Int32 iDataLen,
                                                            Int32 iDataType);

        /// <summary>
        /// Has no receive buffer. Any reply must be fetched separately, for example with
        /// FEISC_Receive above.
        /// </summary>
        [DllImport("FEISC.dll")]
        internal static extern Int32 FEISC_Transmit (Int32 iReaderHnd, Byte[] cSendProt, Int32 iSendLen, Int32 iCheckSum,
                                                    Int32 iDataType);

        #endregion

        #endregion
    }
}
