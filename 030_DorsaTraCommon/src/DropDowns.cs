/*
 * Enumerations shared across the tool: menu entries, motor product lines, rotation direction,
 * speed range and user roles. Members carry Description strings from System.ComponentModel, and
 * product lines also carry a FriendlyName string, so callers can show a label that differs from
 * the identifier. SpeedRange adds XmlEnum names for XML serialization. The enums hold no logic,
 * and every value is fixed here for other code to read.
 */
using System.ComponentModel;
using System.Management;
using System.Xml.Serialization;

namespace DorsaTra.Common
{
    /// <summary>
    /// Members have no explicit values, so they number 0 to 4 in declaration order, and inserting
    /// one mid-list renumbers every later member.
    /// </summary>
    public enum UtilitiesMenu
    {
        CheckSoftwareUpdate,
        SerialLog,
        LinkToLog,
        ToolboxDowngrade,
        OutputMemory
    }

    /// <summary>
    /// Numbered 0 to 6 by position, like UtilitiesMenu.
    /// </summary>
    public enum ToolsMenu
    {
        DevelopmentUnitAndAnalyzer,
        TorqueController,
        BlakBoxReport,
        AdvancedDiagnostics,
        PWM,
        FileUpload,
        AirflowCharacterization
    }

    /// <summary>
    /// Values are explicit and not contiguous. There are gaps such as 30, 31, 33 and 37 to 39, and
    /// declaration order differs from numeric order, as EonPlus (32) follows ULTEMAX (36). A new
    /// member needs its own unused number. Because default(ProductTypes) is 0, an unassigned field
    /// reads as MELVAVEL_5_0, not NONE.
    /// </summary>
    public enum ProductTypes
    {
        [FriendlyName("NONE")]
        [Description("NONE")]
        NONE= -1,
        /// <summary>
        /// FriendlyName and Description often differ, as MELVAVEL_5_0 shows Eon, so code that matches on
        /// a display string must read the right attribute.
        /// </summary>
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        MELVAVEL_5_0 = 0,
        [FriendlyName("MELVAVEL_59")]
        [Description("MELVAVEL_59")]
        MELVAVEL_59 = 1,
        [FriendlyName("MELVAVEL_CR142_ICE")]
        [Description("MELVAVEL_CR142_ICE")]
        MELVAVEL_CR142_ICE = 2,
        [FriendlyName("MELVAVEL_2_3")]
        [Description("MELVAVEL_2_3")]
        MELVAVEL_2_3 = 3,
        [FriendlyName("MELVAVEL_2_0")]
        [Description("MELVAVEL_2_0")]
        MELVAVEL_2_0 = 4,
        [FriendlyName("MELVAVEL_CR59_ICE")]
        [Description("MELVAVEL_CR59_ICE")]
        MELVAVEL_CR59_ICE = 5,
        [FriendlyName("MELVAVEL_1_0")]
        [Description("MELVAVEL_1_0")]
        MELVAVEL_1_0 = 6,
        /// <summary>
        /// X13 and ENDURA_PRO share the FriendlyName Endura Pro, and NONE and MotorTest share NONE,
        /// so a friendly name alone cannot identify one member.
        /// </summary>
        [FriendlyName("Endura Pro")]
        [Description("X13")]
        X13 = 7,
        [FriendlyName("MELVAVEL_CR142_Arktic")]
        [Description("MELVAVEL_CR142_Arktic")]
        MELVAVEL_CR142_Arktic = 8,
        [FriendlyName("3.0")]
        [Description("MELVAVEL_3_0")]
        MELVAVEL_3_0 = 9,
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        MELVAVEL_142R = 10,
        [FriendlyName ("MELVAVEL_WD")]
        [Description ("MELVAVEL_WD")]
        MELVAVEL_WD = 11,
        [FriendlyName("MELVAVEL_CR59_Arktic")]
        [Description ("MELVAVEL_CR59_Arktic")]
        MELVAVEL_CR59_Arktic = 12,
        [FriendlyName("X13HV")]
        [Description ("X13HV")]
        X13HV = 13,
        [FriendlyName ("SAMM")]
        [Description ("SAMM")]
        SAMM = 14,
        [FriendlyName ("MELVAVEL_2_5")]
        [Description ("MELVAVEL_2_5")]
        MELVAVEL_2_5 = 15,
        [FriendlyName ("EVERGREEN_IM")]
        [Description ("EVERGREEN_IM")]
        EVERGREEN_IM = 16,
        [FriendlyName ("OUTDOOR_142")]
        [Description ("OUTDOOR_142")]
        OUTDOOR_142 = 17,
        [FriendlyName("VALUE_LINE_59")]
        [Description("VALUE_LINE_59")]
        VALUE_LINE_59 = 18,
        [FriendlyName("MELVAVEL_42fr")]
        [Description("MELVAVEL_42fr")]
        MELVAVEL_42fr = 19,
        [FriendlyName("CIVIC")]
        [Description("CIVIC")]
        CIVIC = 20,
        [FriendlyName("LEAPFROG")]
        [Description("LEAPFROG")]
        LEAPFROG = 21,
        [FriendlyName("ENDURA")]
        [Description("ENDURA")]
        ENDURA = 22,
        [FriendlyName("FLASH")]
        [Description("FLASH")]
        FLASH = 23,
        [FriendlyName("DEC Star")]
        [Description("DEC_Star")]
        DEC_Star = 24,
        [FriendlyName("DEC Star DSI")]
        [Description("DEC_Star_DSI")]
        DEC_Star_DSI = 25,
        [FriendlyName("Endura Pro")]
        [Description("ENDURA_PRO")]
        ENDURA_PRO = 26,
        [FriendlyName("SYMAX_I56")]
        [Description("SYMAX_I56")]
        SYMAX_I56 = 27,
        [FriendlyName("MPT_28")]
        [Description("MPT_28")]
        MPT_28 = 28,
        [FriendlyName("Pika")]
        [Description("Pika")]
        MPT_29 = 29,
        [FriendlyName("Ensite")]
        [Description("Ensite")]
        ENSITE = 34,
        [FriendlyName("EON Lite")]
        [Description("EON Lite")]
        EON_LITE = 35,
        [FriendlyName("UlteMAX")]
        [Description("UlteMAX")]
        ULTEMAX = 36,
        [FriendlyName("Eon +")]
        [Description("Eon +")]
        EonPlus = 32,
        [FriendlyName("EonC")]
        [Description("EonC")]
        EON_C = 40,
        [FriendlyName("Ensite Air")]
        [Description("EnsiteAir")]
        ENSITEAIR = 41,
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        MELVAVEL_142RNew = 42,
        [FriendlyName("Ensite Air 460")]
        [Description("EnsiteAir460")]
        ENSITEAIR460 = 49,
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        OUTDOOR460 = 50,
        [FriendlyName("EON Pace")]
        [Description("EonPace")]
        MPT51 = 51,
        [FriendlyName("Endura Pro II 460")]
        [Description("EnduraProII460")]
        EnduraProII460 = 52,
        [FriendlyName("142R II 460")]
        [Description("142RII460")]
        MELVAVEL_142RII460 = 53,
        [FriendlyName("Endura Pro II")]
        [Description("EnduraProII")]
        EnduraProII= 54,
        [FriendlyName("142R II")]
        [Description("142RII")]
        MELVAVEL_142RII = 55,

        [FriendlyName("NONE")]
        [Description("MotorTest")]
        MotorTest = 9999
    }

    /// <summary>
    /// CCW is 0 and CW is 1, so default(RotationDirection) is CCW.
    /// </summary>
    public enum RotationDirection
    {
        [Description("CCW")]
        CCW,
        [Description("CW")]
        CW
    }

    /// <summary>
    /// XmlEnum fixes the XML text to Low and High, so renaming a member keeps serialized files
    /// readable; numerically Low is 0 and High is 1.
    /// </summary>
    public enum SpeedRange
    {
        [XmlEnum(Name = "Low"), Description("Low")]
        Low,
        [XmlEnum(Name = "High"), Description("High")]
        High
    }

    /// <summary>
    /// Engineer is 0, so default(UserProfileTypes) is Engineer, matching its Description text.
    /// </summary>
    public enum UserProfileTypes
    {
        [Description("Engineer(Default)")]
        Engineer,
        [Description("Technician")]
        Technician,
    }
}
