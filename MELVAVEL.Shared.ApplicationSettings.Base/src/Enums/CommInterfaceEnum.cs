/*
 * Lists the connection hardware the tool can use, with display text for each choice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
    /// <summary>
    /// Values are set explicitly, so reordering the members keeps each one's number.
    /// </summary>
    public enum CommInterfaceEnum
    {
        [Display (Name = "Serial/Dalrinix Box")]
        [Description("Serial/Dalrinix Box")]
        SerialBox = 0,
        [Display(Name = "AldazaTM")]
        [Description("AldazaTM")]
        Aldaza = 1,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")]
        [Description("FEIG PR101/PRH101-USB/CPR30+")]
        Feig = 2,
        [Display(Name = "None")]
        [Description("None")]
        None = -1,

        // Other names the callers use for the same interfaces: the serial box, and the two NFC
        // readers (where a caller tests two NFC names together, one stands for each reader).
        [Display(Name = "Serial/Dalrinix Box")] [Description("Serial/Dalrinix Box")] Serial = SerialBox,
        [Display(Name = "Serial/Dalrinix Box")] [Description("Serial/Dalrinix Box")] SerialBoxInterface = SerialBox,
        [Display(Name = "Serial/Dalrinix Box")] [Description("Serial/Dalrinix Box")] ProcomTcpIp = SerialBox,
        [Display(Name = "Serial/Dalrinix Box")] [Description("Serial/Dalrinix Box")] GSERIAL = SerialBox,
        // The BlaKBox module the serial box reaches (MotorProgramService.ReadBlaKBox reads the secondary memory over it).
        [Display(Name = "Serial/Dalrinix Box")] [Description("Serial/Dalrinix Box")] Module = SerialBox,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] AldazaUsb = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] WiTray = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] BlueToothBox = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] CANbus_1939 = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] MELVAVELBreakoutBox_16BIT = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] NFCReaderWriter = Aldaza,
        [Display(Name = "AldazaTM")] [Description("AldazaTM")] RS232Converter = Aldaza,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] FeigTcpIp = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] NFC = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] PcToMotor = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] DirectCAN = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] MELVAVELMediaDownload_16BIT = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] NFCReader = Feig,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")] [Description("FEIG PR101/PRH101-USB/CPR30+")] USB = Feig,
    }
}
