/*
 * Enumerations that name motor setting values: function mode, demand mode, taps, K factor
 * selectors, feedback constants, master mode and control voltage. Most members take explicit codes
 * starting at 0, so the first member is also the value of an unset field. Only MotorTap,
 * ControlVoltage and ControlVoltageLevel set XML names, and the last two also give Description
 * text.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    #region Fan Running Mode Setting
    /// <summary>
    /// This enumeration identifies the different functions the motor may have. This enumeration is used by two widgets:
    /// the fan running mode widget and the inverter control mode widget. Should one eventually decide to implement more functions,
    /// those functions may be added to this enumeration. 
    /// </summary>
    public enum FunctionMode
    {
        /// <summary>
        /// Heat is 0 and so the default; Cool is 1.
        /// </summary>
        Heat =0x00, 
        Cool = 0x01,
    }
    #endregion Fan Running Mode Setting

    #region Humidify and Dehumidify Setting

    public enum DemandMode
    {
        MinAltK2SpdLo = 0x00, 
        MaxAltKEm = 0x01, 
        Cool = 0x02, 
        HeatPump = 0x03, 
        BackUp = 0x04, 
        /// <summary>
        /// Last shares the value 4 with BackUp, so the two compare equal and ToString on 4 can
        /// return either name.
        /// </summary>
        Last = 0x04,
        // Names the Eon configuration uses.
        Min = MinAltK2SpdLo, Max = MaxAltKEm, CooL = Cool,
    }
    /// <summary>
    /// Starts at 1, so default(DemandLevel), which is 0, is not a named member.
    /// </summary>
    public enum DemandLevel
    {
        Min =1, 
        Max=2,
        // Names the Eon configuration uses.
        [System.Xml.Serialization.XmlIgnore] Low = Min, [System.Xml.Serialization.XmlIgnore] High = Max,
    }
    /// <summary>
    /// Codes run from 0 to 5, with Variable_Speed as the default.
    /// </summary>
    public enum DemandAdjustFactor
    {
        Variable_Speed =0x00, 
        Fan_Only = 0x01, 
        Humidity_Normal = 0x02, 
        Humidity_High = 0x03, 
        Heat_Pump = 0x04, 
        Back_Up_Heat = 0x05, 
        // Names the Eon configuration uses.
        [System.Xml.Serialization.XmlIgnore] VSpeed = Variable_Speed, [System.Xml.Serialization.XmlIgnore] Fan = Fan_Only, [System.Xml.Serialization.XmlIgnore] Hum_Norm = Humidity_Normal,
        [System.Xml.Serialization.XmlIgnore] Hum_High_Hum = Humidity_High, [System.Xml.Serialization.XmlIgnore] Hpump = Heat_Pump, [System.Xml.Serialization.XmlIgnore] Back = Back_Up_Heat,
    }

    #endregion Humidify and Dehumidify Setting

    #region Motor Taps
    /// <summary>
    /// XmlEnum writes each tap as its number, so Tb is stored as "10". Renaming a member leaves the
    /// XML unchanged, but changing one of these strings changes what the XML must contain.
    /// </summary>
    public enum MotorTap
    {
        [System.Xml.Serialization.XmlEnum("0")]
        T0 = 0, 
        [System.Xml.Serialization.XmlEnum("1")]
        T1 = 1, 
        [System.Xml.Serialization.XmlEnum("2")]
        T2 = 2, 
        [System.Xml.Serialization.XmlEnum("3")]
        T3 = 3, 
        [System.Xml.Serialization.XmlEnum("4")]
        T4 = 4, 
        [System.Xml.Serialization.XmlEnum("5")]
        T5 = 5, 
        [System.Xml.Serialization.XmlEnum("6")]
        T6 = 6, 
        [System.Xml.Serialization.XmlEnum("7")]
        T7 = 7, 
        [System.Xml.Serialization.XmlEnum("8")]
        T8 = 8, 
        [System.Xml.Serialization.XmlEnum("9")]
        Ta = 9, 
        [System.Xml.Serialization.XmlEnum("10")]
        Tb = 10, 
        [System.Xml.Serialization.XmlEnum("11")]
        Tc = 11,
        [System.Xml.Serialization.XmlEnum("12")]
        Td = 12,
        // Names the family memories use for the same taps (Tap0..Tap9, A..D); kept out of the XML.
        [System.Xml.Serialization.XmlIgnore] Tap0 = T0, [System.Xml.Serialization.XmlIgnore] Tap1 = T1, [System.Xml.Serialization.XmlIgnore] Tap2 = T2,
        [System.Xml.Serialization.XmlIgnore] Tap3 = T3, [System.Xml.Serialization.XmlIgnore] Tap4 = T4, [System.Xml.Serialization.XmlIgnore] Tap5 = T5,
        [System.Xml.Serialization.XmlIgnore] Tap6 = T6, [System.Xml.Serialization.XmlIgnore] Tap7 = T7, [System.Xml.Serialization.XmlIgnore] Tap8 = T8,
        [System.Xml.Serialization.XmlIgnore] Tap9 = Ta,
        [System.Xml.Serialization.XmlIgnore] A = Ta, [System.Xml.Serialization.XmlIgnore] B = Tb, [System.Xml.Serialization.XmlIgnore] C = Tc, [System.Xml.Serialization.XmlIgnore] D = Td,
        // The EonC three-tap names (Max, Medium, Min = TAP_1..TAP_3 = Tap1..Tap3).
        [System.Xml.Serialization.XmlIgnore] Max = T1, [System.Xml.Serialization.XmlIgnore] Medium = T2, [System.Xml.Serialization.XmlIgnore] Min = T3,
        [System.Xml.Serialization.XmlIgnore] TAP_1 = T1, [System.Xml.Serialization.XmlIgnore] TAP_2 = T2, [System.Xml.Serialization.XmlIgnore] TAP_3 = T3,
        // 142RR tap names: high, medium, low, extra-low speed and the large-turbine tap.
        [System.Xml.Serialization.XmlIgnore]
        HighSpeed = T1,
        [System.Xml.Serialization.XmlIgnore]
        MediumSpeed = T2,
        [System.Xml.Serialization.XmlIgnore]
        LowSpeed = T3,
        [System.Xml.Serialization.XmlIgnore]
        ExtraLowSpeed = T4,
        [System.Xml.Serialization.XmlIgnore]
        LargeTurbineSpeed = T5,
    }
    #endregion Motor Taps

    #region Air Flow Setting
    /// <summary>
    /// Six selectors coded 0 to 5 in declaration order, with Fan as the default.
    /// </summary>
    public enum MultiplierKFactor
    {
        Fan = 0x00, 
        De_Hum = 0x01, 
        Two_Spd_Hi = 0x02, 
        Two_Spd_Lo = 0x03, 
        Comb = 0x04, 
        Emergency = 0x05, 
        // Names the Eon configuration uses.
        [System.Xml.Serialization.XmlIgnore] KFan = Fan, [System.Xml.Serialization.XmlIgnore] KDeHum = De_Hum, [System.Xml.Serialization.XmlIgnore] K2SpdHi = Two_Spd_Hi, [System.Xml.Serialization.XmlIgnore] K2SpdLo = Two_Spd_Lo, [System.Xml.Serialization.XmlIgnore] KComb = Comb, [System.Xml.Serialization.XmlIgnore] KEmergency = Emergency,
    }
    #endregion Air Flow Setting

    #region Feedback Settings
    /// <summary>
    /// Index of a feedback constant: Kp is 0, Kd is 1 and Ki is 2, so Kd comes before Ki.
    /// </summary>
    public enum FeedbackConstantLetter
    {
        Kp = 0, 
        Kd = 1, 
        Ki = 2, 
        // One-letter names the 5P0-based configurations use.
        [System.Xml.Serialization.XmlIgnore] P = Kp, [System.Xml.Serialization.XmlIgnore] D = Kd, [System.Xml.Serialization.XmlIgnore] I = Ki,
    }
    #endregion Feedback Settings

    #region Slave Mode Settings
    /// <summary>
    /// The master will enter the function mode (Heat, Cool etc...) defined in the 
    /// Function Settings portion of the master program. The master will ignore the 
    /// Command Override signal upon startup and will not participate in the function(?)
    /// identification sequence. The master will still send the +5VDC "Function Mode" 
    /// signal to all non-master motors. 
    /// 
    /// This mode allows the motor to operative completely independently from any 
    /// non-master motors with which it is communicating. 
    /// </summary>
    public enum LineMasterMode
    {
        Master = 0x00, 
        Non_Master = 0x01, 
    }


    public enum AlternateWMode
    {
        Normal = 0x00, 
        HP_Cool_Delay = 0x01, 
        Back = 0x02, 
    }

    #endregion Slave Mode Settings

    #region Miscellaneous Stuff

    public enum FieldSelectTap
    {
        /// <summary>
        /// ICM2 is 0 and therefore the default, with ICM1 at 1, the reverse of the digits in their
        /// names.
        /// </summary>
        ICM2 = 0x0, 
        ICM1 = 0x01,
    }

    /// <summary>
    /// Six members, Char0 to Char5, whose codes 0 to 5 match their suffixes.
    /// </summary>
    public enum IncktDateCodeChars
    {
        Char0 = 0x00, 
        Char1 = 0x01, 
        Char2 = 0x02, 
        Char3 = 0x03, 
        Char4 = 0x04, 
        Char5 = 0x05,
    }

    /// <summary>
    /// AC is 0, so an unset value reads as AC; the XML name and Description both use the member
    /// names.
    /// </summary>
    public enum ControlVoltage
    {
        [System.Xml.Serialization.XmlEnum("AC")]
        [System.ComponentModel.Description("AC")]
        AC = 0, 
        [System.Xml.Serialization.XmlEnum("DC")]
        [System.ComponentModel.Description("DC")]
        DC = 1,
        // 142R control input: 24 V or 5 V (bit 0x80 of _nvFlg1).
        [System.Xml.Serialization.XmlEnum("P24")]
        [System.ComponentModel.Description("24 V")]
        P24 = 2,
        [System.Xml.Serialization.XmlEnum("P5")]
        [System.ComponentModel.Description("5 V")]
        P5 = 3,
        // EnsiteAir460 control input: 230 V AC.
        [System.Xml.Serialization.XmlEnum("Voltage230")]
        [System.ComponentModel.Description("230 V")]
        Voltage230 = 4,
        // Outdoor460: low/high control voltage, the same bit 7 of _nvFlg1 as AC/DC.
        [System.Xml.Serialization.XmlIgnore]
        LowVoltage = AC,
        [System.Xml.Serialization.XmlIgnore]
        HighVoltage = DC,
        // Ensite input types.
        [System.ComponentModel.Description("Phase")]
        Phase = 5,
        [System.ComponentModel.Description("Manual Control Voltage Disconnect")]
        ManualControlVoltageDisconnect = 6,
        // 142RR tap input: 28 V DC.
        [System.Xml.Serialization.XmlEnum("F28VDC")]
        [System.ComponentModel.Description("28 VDC")]
        F28VDC = 7,
        // MPT51 0-10 V input type.
        [System.Xml.Serialization.XmlEnum("Volts_0_10")]
        [System.ComponentModel.Description("0-10 V")]
        Volts_0_10 = 8,
        // Outdoor460 input types: the 0-10 V input, the device power detect input, none.
        [System.Xml.Serialization.XmlIgnore]
        V0_10 = Volts_0_10,
        [System.Xml.Serialization.XmlEnum("DevicePowerDetect")]
        [System.ComponentModel.Description("Device Power Detect")]
        DevicePowerDetect = 9,
        [System.Xml.Serialization.XmlEnum("None")]
        [System.ComponentModel.Description("None")]
        None = 10,
    }

    /// <summary>
    /// Enumerator that represents the proper structure for the low voltage memory data in motor format.
    /// </summary>
    public enum ControlVoltageLevel
    {
        /// <summary>
        /// High is 0, Low 1 and Both 2, so an unset value reads as High.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("High")]
        [System.ComponentModel.Description("High")]
        High = 0,
        [System.Xml.Serialization.XmlEnum("Low")]
        [System.ComponentModel.Description("Low")]
        Low = 1,
        [System.Xml.Serialization.XmlEnum("Both")]
        [System.ComponentModel.Description("Both")]
        Both = 2,
        // 142R expected input voltage levels.
        [System.Xml.Serialization.XmlEnum("ControlVolt5")]
        [System.ComponentModel.Description("5 V")]
        ControlVolt5 = 3,
        [System.Xml.Serialization.XmlEnum("ControlVolt24")]
        [System.ComponentModel.Description("24 V")]
        ControlVolt24 = 4,
        // EonC expected input voltage level.
        [System.Xml.Serialization.XmlEnum("V_3_3")]
        [System.ComponentModel.Description("3.3 V")]
        V_3_3 = 5,
        // 142RR: the input voltage of the motor's specification.
        SpecificationVoltage = 6,
    }

    #endregion Miscellaneous Stuff
}
