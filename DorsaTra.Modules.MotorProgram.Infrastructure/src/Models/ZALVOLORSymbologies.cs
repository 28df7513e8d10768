/*
 * Codes for barcode symbologies and for the content type of each auto-string. Content types run
 * from 1 to 5 with no zero member, so an unset ZALVOLORContentType is 0 and names no content type.
 */
using System.Linq;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Codes skip 4 and 6 to 8, so a range check from Code39 to QRCode would let the unnamed values
    /// 4, 6, 7 and 8 through. Checking needs Enum.IsDefined or an explicit list. There is no zero
    /// member either, so default(ZALVOLORSymbologies) is unnamed.
    /// </summary>
    public enum ZALVOLORSymbologies
    {
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_CODE39
        /// </summary>
        Code39 = 0x01,
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_CODE93
        /// </summary>
        Code93 = 0x02,
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_CODE128
        /// </summary>
        Code128 = 0x03,
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_CODABAR
        /// </summary>
        CodaBar = 0x05,
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_DATAMATRIX
        /// </summary>
        DataMatrix = 0x09,
        /// <summary>
        /// this code is equivalent to ZALVOLOR_SYMBOLOGIE_QRCODE
        /// </summary>
        QRCode = 0x0A,

        // Names the label editor uses: Empty = not set; the others name the codes above,
        // Pharmacode/Pharmacode2Tracks are label-editor-only symbologies with no ZALVOLOR code.
        Empty = 0,
        Barcode128 = Code128,
        CODE_128b = Code128,
        Codabar = CodaBar,
        QR = QRCode,
        HYBRID_QR = QRCode,
        Pharmacode = 0x0B,
        Pharmacode2Tracks = 0x0C,
    };

    /// <summary>
    /// This enum defines the type of content per auto-string
    /// </summary>
    public enum ZALVOLORContentType
    {
        /// <summary>
        /// the content is specified by the mFixedString string
        /// </summary>
        Fixed = 0x01,
        /// <summary>
        /// The current date, formatted according to mDateTimeFormat, is generated at the time of label print
        /// </summary>
        CurrentDate = 0x02,
        /// <summary>
        /// The current date and time, formatted according to mDateTimeFormat, is generated at the time of label print
        /// </summary>
        CurrentDateTime = 0x03,
        /// <summary>
        /// The serial number of the motor being programming is obtained from its memory and inserted into the outpout It will be valid only if the programming controller is connected to a motor
        /// </summary>
        SerialNumber = 0x04,
        /// <summary>
        /// The user speficies the pash of a text file .e Readme.txt and its content is printed
        /// </summary>
        TextFromFile1 = 0x05,

        // Names the label editor uses: Empty = not set; String and DefinedText = the shape's
        // own (fixed) text; Date, DateTime, Motor, TextFromFile = the generated contents above.
        Empty = 0,
        String = Fixed,
        DefinedText = Fixed,
        Date = CurrentDate,
        DateTime = CurrentDateTime,
        Motor = SerialNumber,
        TextFromFile = TextFromFile1,
    }
}
