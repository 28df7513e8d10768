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
        /// <summary>
        /// UtilitiesMenu members carry no Description attribute, unlike the other enums here, so
        /// ToString() yields the bare identifier such as CheckSoftwareUpdate, and any other label
        /// has to be supplied elsewhere.
        /// </summary>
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
        /// <summary>
        /// ToolsMenu members also have no attributes. ToolsMenu.PWM is 4, while ProductTypes.PWM is
        /// 144. The two share a name but belong to separate enums, so they never compare equal
        /// without a cast.
        /// </summary>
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
        /// <summary>
        /// NONE is -1, so it sorts before every product. A cast such as (ProductTypes)57 still
        /// produces a value even though no member declares it, and only Enum.IsDefined tells such a
        /// number apart from a declared one.
        /// </summary>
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
        /// <summary>
        /// FriendlyName is only "3.0" while Description keeps MELVAVEL_3_0. A list built from
        /// friendly names therefore shows a bare number for this line.
        /// </summary>
        [FriendlyName("3.0")]
        [Description("MELVAVEL_3_0")]
        MELVAVEL_3_0 = 9,
        /// <summary>
        /// FriendlyName uses a space where Description and the identifier use an underscore.
        /// Comparing a user-visible label against Description fails for this member.
        /// </summary>
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        MELVAVEL_142R = 10,
        [FriendlyName ("MELVAVEL_WD")]
        [Description ("MELVAVEL_WD")]
        MELVAVEL_WD = 11,
        [FriendlyName("MELVAVEL_CR59_Arktic")]
        [Description ("MELVAVEL_CR59_Arktic")]
        MELVAVEL_CR59_Arktic = 12,
        /// <summary>
        /// X13HV keeps its own name as FriendlyName, while X13 (7) shows Endura Pro. Despite the
        /// similar identifiers, the two are shown under unrelated labels.
        /// </summary>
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
        /// <summary>
        /// ENDURA (22) is a separate value from ENDURA_PRO (26) and EnduraProII (54). A test for
        /// one Endura variant does not match the others.
        /// </summary>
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
        /// <summary>
        /// ENDURA_PRO is 26. Its aliases EndruaPro, EnduraPro and RBEnduraPro all resolve here, not
        /// to X13, even though X13 shares this FriendlyName.
        /// </summary>
        [FriendlyName("Endura Pro")]
        [Description("ENDURA_PRO")]
        ENDURA_PRO = 26,
        [FriendlyName("SYMAX_I56")]
        [Description("SYMAX_I56")]
        SYMAX_I56 = 27,
        [FriendlyName("MPT_28")]
        [Description("MPT_28")]
        MPT_28 = 28,
        /// <summary>
        /// The identifier MPT_29 shares no text with its FriendlyName or Description, Pika. Finding
        /// this member from the label requires reading the attributes.
        /// </summary>
        [FriendlyName("Pika")]
        [Description("Pika")]
        MPT_29 = 29,
        /// <summary>
        /// ENSITE is 34, and the aliases Ensite and EnSite64 resolve to the same number.
        /// </summary>
        [FriendlyName("Ensite")]
        [Description("Ensite")]
        ENSITE = 34,
        /// <summary>
        /// This Description contains a space, and EonPlus's contains a space and a plus sign. Such
        /// texts cannot be valid identifiers, so Enum.Parse on a Description fails here, and
        /// matching must go through the attribute.
        /// </summary>
        [FriendlyName("EON Lite")]
        [Description("EON Lite")]
        EON_LITE = 35,
        [FriendlyName("UlteMAX")]
        [Description("UlteMAX")]
        ULTEMAX = 36,
        /// <summary>
        /// EonPlus is 32 and is also reachable through the alias MPT32.
        /// </summary>
        [FriendlyName("Eon +")]
        [Description("Eon +")]
        EonPlus = 32,
        [FriendlyName("EonC")]
        [Description("EonC")]
        EON_C = 40,
        /// <summary>
        /// The Description EnsiteAir also happens to be the name of the alias EnsiteAir, so
        /// Enum.Parse of this Description does return 41. That works only by coincidence of naming,
        /// not for every member.
        /// </summary>
        [FriendlyName("Ensite Air")]
        [Description("EnsiteAir")]
        ENSITEAIR = 41,
        /// <summary>
        /// MELVAVEL_142RNew is 42 and is shown as Eonk, unrelated to MELVAVEL_142R (10), which is
        /// shown as MELVAVEL 142R.
        /// </summary>
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        MELVAVEL_142RNew = 42,
        /// <summary>
        /// ENSITEAIR460 is 49, so 43 to 48 are unused between EONSITEAIR's neighbour 42 and this
        /// member.
        /// </summary>
        [FriendlyName("Ensite Air 460")]
        [Description("EnsiteAir460")]
        ENSITEAIR460 = 49,
        /// <summary>
        /// OUTDOOR460 is 50 and displays as EonK 460. It has nothing in common numerically with
        /// OUTDOOR_142 (17).
        /// </summary>
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        OUTDOOR460 = 50,
        [FriendlyName("EON Pace")]
        [Description("EonPace")]
        MPT51 = 51,
        [FriendlyName("Endura Pro II 460")]
        [Description("EnduraProII460")]
        EnduraProII460 = 52,
        /// <summary>
        /// This Description starts with a digit, so no enum member can carry it as a name.
        /// Enum.Parse can never map it back.
        /// </summary>
        [FriendlyName("142R II 460")]
        [Description("142RII460")]
        MELVAVEL_142RII460 = 53,
        [FriendlyName("Endura Pro II")]
        [Description("EnduraProII")]
        EnduraProII= 54,
        [FriendlyName("142R II")]
        [Description("142RII")]
        MELVAVEL_142RII = 55,

        /// <summary>
        /// MotorTest shares FriendlyName NONE with NONE (-1) but has its own Description. Only
        /// Description or the numeric value distinguishes the two.
        /// </summary>
        [FriendlyName("NONE")]
        [Description("MotorTest")]
        MotorTest = 9999,
        // Names the other parts use. Aliases share the value (and texts) of the product they name;
        // the rest are outcomes of motor detection and product lines with a number of their own.
        [FriendlyName("Ensite Air 460")]
        [Description("EnsiteAir460")]
        Air460 = ENSITEAIR460,
        /// <summary>
        /// Each alias is written as a reference to its target member, so the compiler gives it the
        /// target's number. Renumbering DEC_Star moves DECStar with it, but the attribute texts on
        /// the alias are separate copies and must be edited by hand.
        /// </summary>
        [FriendlyName("DEC Star")]
        [Description("DEC_Star")]
        DECStar = DEC_Star,
        [FriendlyName("Endura Pro")]
        [Description("ENDURA_PRO")]
        EndruaPro = ENDURA_PRO,
        [FriendlyName("Endura Pro II")]
        [Description("EnduraProII")]
        EndruaPROII = EnduraProII,
        [FriendlyName("ENDURA")]
        [Description("ENDURA")]
        Endura = ENDURA,
        /// <summary>
        /// ENDURA_PRO_II resolves to EnduraProII (54), not to ENDURA_PRO (26). Names that differ
        /// only by a suffix can lead to different products.
        /// </summary>
        [FriendlyName("Endura Pro II")]
        [Description("EnduraProII")]
        ENDURA_PRO_II = EnduraProII,
        [FriendlyName("Endura Pro II 460")]
        [Description("EnduraProII460")]
        EnduraMotor460 = EnduraProII460,
        [FriendlyName("Endura Pro")]
        [Description("ENDURA_PRO")]
        EnduraPro = ENDURA_PRO,
        [FriendlyName("Endura Pro II 460")]
        [Description("EnduraProII460")]
        EnduraPro460 = EnduraProII460,
        /// <summary>
        /// EnduraProII_460, EnduraMotor460 and EnduraPro460 all resolve to 52, the same value as
        /// EnduraProII460.
        /// </summary>
        [FriendlyName("Endura Pro II 460")]
        [Description("EnduraProII460")]
        EnduraProII_460 = EnduraProII460,
        [FriendlyName("Ensite")]
        [Description("Ensite")]
        Ensite = ENSITE,
        [FriendlyName("Ensite")]
        [Description("Ensite")]
        EnSite64 = ENSITE,
        [FriendlyName("Ensite Air")]
        [Description("EnsiteAir")]
        EnsiteAir = ENSITEAIR,
        [FriendlyName("Ensite Air 460")]
        [Description("EnsiteAir460")]
        EnsiteAir460 = ENSITEAIR460,
        [FriendlyName("Ensite Air")]
        [Description("EnsiteAir")]
        EnsiteAirMotor = ENSITEAIR,
        [FriendlyName("EON Pace")]
        [Description("EonPace")]
        EnsiteMPT51 = MPT51,
        /// <summary>
        /// Value 0 has six names: MELVAVEL_5_0, Eon, Eon2, MCM2_Eon, Melvavel50 and Proentek5.
        /// ToString() on such a value may return any one of them, so code should compare values
        /// rather than names. Every alias in this enum repeats its target's FriendlyName and
        /// Description, so attribute lookups through whichever name is returned give the same text.
        /// </summary>
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        Eon = MELVAVEL_5_0,
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        Eon2 = MELVAVEL_5_0,
        [FriendlyName("EonC")]
        [Description("EonC")]
        EONC = EON_C,
        [FriendlyName("EonC")]
        [Description("EonC")]
        EonC = EON_C,
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        EonK460 = OUTDOOR460,
        /// <summary>
        /// EonKII resolves to OUTDOOR460 (50), the same as EonK460, not to any value in the II
        /// series such as 53 or 55.
        /// </summary>
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        EonKII = OUTDOOR460,
        [FriendlyName("EON Pace")]
        [Description("EonPace")]
        EonPace = MPT51,
        /// <summary>
        /// M142, MELVAVEL142R, MELVAVEL_ENCLOSED_MOTOR_142R, MPT14R and PRIMARY_142R all resolve to
        /// 10.
        /// </summary>
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        M142 = MELVAVEL_142R,
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        MCM2_Eon = MELVAVEL_5_0,
        [FriendlyName("MELVAVEL_1_0")]
        [Description("MELVAVEL_1_0")]
        MELVAVEL1 = MELVAVEL_1_0,
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        MELVAVEL142R = MELVAVEL_142R,
        [FriendlyName("142R II 460")]
        [Description("142RII460")]
        MELVAVEL142R_MELVAVEL2_460 = MELVAVEL_142RII460,
        [FriendlyName("142R II 460")]
        [Description("142RII460")]
        MELVAVEL142RII460 = MELVAVEL_142RII460,
        /// <summary>
        /// Names ending in 142RR, together with MPT14RR and UCM142, resolve to 42. A single R plus
        /// R, as in MPT14R, leads to 10 instead.
        /// </summary>
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        MELVAVEL142RR = MELVAVEL_142RNew,
        [FriendlyName("3.0")]
        [Description("MELVAVEL_3_0")]
        MELVAVEL30 = MELVAVEL_3_0,
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        Melvavel50 = MELVAVEL_5_0,
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        MELVAVEL_142RR = MELVAVEL_142RNew,
        [FriendlyName("3.0")]
        [Description("MELVAVEL_3_0")]
        MELVAVEL_30 = MELVAVEL_3_0,
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        MELVAVEL_ENCLOSED_MOTOR_142R = MELVAVEL_142R,
        [FriendlyName("MELVAVEL_2_3")]
        [Description("MELVAVEL_2_3")]
        Model2P3 = MELVAVEL_2_3,
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        Motor_142RR = MELVAVEL_142RNew,
        /// <summary>
        /// MOTOR_NOT_CONNECTED, NoMotor and None all equal NONE (-1). Enum.Parse with ignoreCase
        /// set can return either None or NONE for the same input, but both give the same value.
        /// </summary>
        [FriendlyName("NONE")]
        [Description("NONE")]
        MOTOR_NOT_CONNECTED = NONE,
        /// <summary>
        /// MPT14R is 10, while MPT29 is 29 and MPT_5_1 is 51. The digits in an alias name do not
        /// reliably give its value.
        /// </summary>
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        MPT14R = MELVAVEL_142R,
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        MPT14RR = MELVAVEL_142RNew,
        [FriendlyName("Pika")]
        [Description("Pika")]
        MPT29 = MPT_29,
        [FriendlyName("Eon +")]
        [Description("Eon +")]
        MPT32 = EonPlus,
        [FriendlyName("142R II")]
        [Description("142RII")]
        MPT_14R_II = MELVAVEL_142RII,
        [FriendlyName("EON Pace")]
        [Description("EonPace")]
        MPT_5_1 = MPT51,
        [FriendlyName("NONE")]
        [Description("NONE")]
        NoMotor = NONE,
        [FriendlyName("NONE")]
        [Description("NONE")]
        None = NONE,
        /// <summary>
        /// Outdoor and Outdoor460 both resolve to 50, not to OUTDOOR_142 (17).
        /// </summary>
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        Outdoor = OUTDOOR460,
        [FriendlyName("EonK 460")]
        [Description("EonK460")]
        Outdoor460 = OUTDOOR460,
        [FriendlyName("MELVAVEL 142R")]
        [Description("MELVAVEL_142R")]
        PRIMARY_142R = MELVAVEL_142R,
        [FriendlyName("3.0")]
        [Description("MELVAVEL_3_0")]
        Proentek3 = MELVAVEL_3_0,
        [FriendlyName("Eon")]
        [Description("MELVAVEL_5_0")]
        Proentek5 = MELVAVEL_5_0,
        [FriendlyName("142R II 460")]
        [Description("142RII460")]
        R142IIS460 = MELVAVEL_142RII460,
        [FriendlyName("Endura Pro")]
        [Description("ENDURA_PRO")]
        RBEnduraPro = ENDURA_PRO,
        [FriendlyName("SYMAX_I56")]
        [Description("SYMAX_I56")]
        SyMAX = SYMAX_I56,
        [FriendlyName("Eonk")]
        [Description("Eonk")]
        UCM142 = MELVAVEL_142RNew,
        [FriendlyName("UlteMAX")]
        [Description("UlteMAX")]
        UlteMAX = ULTEMAX,
        /// <summary>
        /// Unknown (255) and UNSUPPORTED (56) are not aliases; each has a number of its own.
        /// Because 56 is already taken, a product line added after MELVAVEL_142RII (55) cannot use
        /// 56.
        /// </summary>
        [FriendlyName("Unknown")]
        [Description("Unknown")]
        Unknown = 255,
        [FriendlyName("UNSUPPORTED")]
        [Description("UNSUPPORTED")]
        UNSUPPORTED = 56,
        /// <summary>
        /// _115Vac through X_Twelve_Plus take the consecutive values 100 to 159. For each of them,
        /// FriendlyName, Description and identifier are identical.
        /// </summary>
        [FriendlyName("_115Vac")]
        [Description("_115Vac")]
        _115Vac = 100,
        [FriendlyName("_600A")]
        [Description("_600A")]
        _600A = 101,
        [FriendlyName("AccelerationConnect")]
        [Description("AccelerationConnect")]
        AccelerationConnect = 102,
        [FriendlyName("AnyMotor")]
        [Description("AnyMotor")]
        AnyMotor = 103,
        [FriendlyName("B34")]
        [Description("B34")]
        B34 = 104,
        [FriendlyName("BuilderX")]
        [Description("BuilderX")]
        BuilderX = 105,
        [FriendlyName("EC_135P")]
        [Description("EC_135P")]
        EC_135P = 106,
        [FriendlyName("ElkPc5PinMotor")]
        [Description("ElkPc5PinMotor")]
        ElkPc5PinMotor = 107,
        [FriendlyName("EMgine")]
        [Description("EMgine")]
        EMgine = 108,
        [FriendlyName("Endura_L")]
        [Description("Endura_L")]
        Endura_L = 109,
        [FriendlyName("EnsiteAir115VMotor")]
        [Description("EnsiteAir115VMotor")]
        EnsiteAir115VMotor = 110,
        [FriendlyName("EnsiteAirAppMotor")]
        [Description("EnsiteAirAppMotor")]
        EnsiteAirAppMotor = 111,
        [FriendlyName("ExteriorCoinMotor")]
        [Description("ExteriorCoinMotor")]
        ExteriorCoinMotor = 112,
        /// <summary>
        /// Fail, Invalid (130) and Undetermined (153) are three distinct values. They are also
        /// distinct from NONE, Unknown and UNSUPPORTED, so checking one of these outcomes does not
        /// catch the others.
        /// </summary>
        [FriendlyName("Fail")]
        [Description("Fail")]
        Fail = 113,
        [FriendlyName("FiveSpeedFanMotor")]
        [Description("FiveSpeedFanMotor")]
        FiveSpeedFanMotor = 114,
        [FriendlyName("FlexBar")]
        [Description("FlexBar")]
        FlexBar = 115,
        [FriendlyName("Force10")]
        [Description("Force10")]
        Force10 = 116,
        [FriendlyName("FourTerminalInternalHse")]
        [Description("FourTerminalInternalHse")]
        FourTerminalInternalHse = 117,
        [FriendlyName("FventMotorNonPigtail")]
        [Description("FventMotorNonPigtail")]
        FventMotorNonPigtail = 118,
        [FriendlyName("FventMotorWithPigtail")]
        [Description("FventMotorWithPigtail")]
        FventMotorWithPigtail = 119,
        [FriendlyName("G2")]
        [Description("G2")]
        G2 = 120,
        [FriendlyName("Generic")]
        [Description("Generic")]
        Generic = 121,
        [FriendlyName("Gensets")]
        [Description("Gensets")]
        Gensets = 122,
        [FriendlyName("Helm")]
        [Description("Helm")]
        Helm = 123,
        [FriendlyName("HelmSelectorArm")]
        [Description("HelmSelectorArm")]
        HelmSelectorArm = 124,
        [FriendlyName("HornTerminatorOneWire")]
        [Description("HornTerminatorOneWire")]
        HornTerminatorOneWire = 125,
        [FriendlyName("HseMulti3")]
        [Description("HseMulti3")]
        HseMulti3 = 126,
        [FriendlyName("HseTerminatorPlug")]
        [Description("HseTerminatorPlug")]
        HseTerminatorPlug = 127,
        [FriendlyName("HseTwoSwitchEasyfit")]
        [Description("HseTwoSwitchEasyfit")]
        HseTwoSwitchEasyfit = 128,
        [FriendlyName("IntelliFanController")]
        [Description("IntelliFanController")]
        IntelliFanController = 129,
        [FriendlyName("Invalid")]
        [Description("Invalid")]
        Invalid = 130,
        [FriendlyName("Lxp_Five_E")]
        [Description("Lxp_Five_E")]
        Lxp_Five_E = 131,
        [FriendlyName("Lxp_Seven_Five_E")]
        [Description("Lxp_Seven_Five_E")]
        Lxp_Seven_Five_E = 132,
        [FriendlyName("Lxp_Two_Five_E")]
        [Description("Lxp_Two_Five_E")]
        Lxp_Two_Five_E = 133,
        [FriendlyName("MAGNUM")]
        [Description("MAGNUM")]
        MAGNUM = 134,
        [FriendlyName("MELVAVEL_DC")]
        [Description("MELVAVEL_DC")]
        MELVAVEL_DC = 135,
        [FriendlyName("MELVAVEL_DR")]
        [Description("MELVAVEL_DR")]
        MELVAVEL_DR = 136,
        [FriendlyName("MELVAVELBrushedMELVAVELIntegrated")]
        [Description("MELVAVELBrushedMELVAVELIntegrated")]
        MELVAVELBrushedMELVAVELIntegrated = 137,
        [FriendlyName("MELVAVELBrushedMELVAVELIntegratedWithBlueTooth")]
        [Description("MELVAVELBrushedMELVAVELIntegratedWithBlueTooth")]
        MELVAVELBrushedMELVAVELIntegratedWithBlueTooth = 138,
        [FriendlyName("MELVAVELCommercial")]
        [Description("MELVAVELCommercial")]
        MELVAVELCommercial = 139,
        [FriendlyName("MELVAVELCommercialStandO")]
        [Description("MELVAVELCommercialStandO")]
        MELVAVELCommercialStandO = 140,
        [FriendlyName("MELVAVELStandO")]
        [Description("MELVAVELStandO")]
        MELVAVELStandO = 141,
        [FriendlyName("MELVAVELSwitch")]
        [Description("MELVAVELSwitch")]
        MELVAVELSwitch = 142,
        [FriendlyName("PSC1100")]
        [Description("PSC1100")]
        PSC1100 = 143,
        /// <summary>
        /// ProductTypes.PWM (144) is unrelated to ToolsMenu.PWM (4), although both carry the same
        /// name.
        /// </summary>
        [FriendlyName("PWM")]
        [Description("PWM")]
        PWM = 144,
        [FriendlyName("RovingLaunchStabilityControl")]
        [Description("RovingLaunchStabilityControl")]
        RovingLaunchStabilityControl = 145,
        [FriendlyName("SharpImpulseFanOutdoorBoard")]
        [Description("SharpImpulseFanOutdoorBoard")]
        SharpImpulseFanOutdoorBoard = 146,
        [FriendlyName("SI34")]
        [Description("SI34")]
        SI34 = 147,
        [FriendlyName("SI48")]
        [Description("SI48")]
        SI48 = 148,
        [FriendlyName("SmartObjectDetectionControl")]
        [Description("SmartObjectDetectionControl")]
        SmartObjectDetectionControl = 149,
        [FriendlyName("Sts")]
        [Description("Sts")]
        Sts = 150,
        [FriendlyName("SwitchPackDecklid")]
        [Description("SwitchPackDecklid")]
        SwitchPackDecklid = 151,
        [FriendlyName("TraditionalHornTerminator")]
        [Description("TraditionalHornTerminator")]
        TraditionalHornTerminator = 152,
        [FriendlyName("Undetermined")]
        [Description("Undetermined")]
        Undetermined = 153,
        [FriendlyName("Va_Two")]
        [Description("Va_Two")]
        Va_Two = 154,
        [FriendlyName("X_Four")]
        [Description("X_Four")]
        X_Four = 155,
        [FriendlyName("X_Live")]
        [Description("X_Live")]
        X_Live = 156,
        [FriendlyName("X_Pump")]
        [Description("X_Pump")]
        X_Pump = 157,
        [FriendlyName("X_Twelve")]
        [Description("X_Twelve")]
        X_Twelve = 158,
        [FriendlyName("X_Twelve_Plus")]
        [Description("X_Twelve_Plus")]
        X_Twelve_Plus = 159
    }

    /// <summary>
    /// CCW is 0 and CW is 1, so default(RotationDirection) is CCW.
    /// </summary>
    public enum RotationDirection
    {
        [Description("CCW")]
        CCW,
        /// <summary>
        /// CW is 1 and NotSupported is 2. Brake and Undefined follow as 3 and 4, numbered by
        /// position.
        /// </summary>
        [Description("CW")]
        CW,
        // Written by the EnduraPro converter for a source program without a rotation.
        [Description("Not Supported")]
        NotSupported,
        // Default direction of a new 142RR tap and the cleared direction of a removed Outdoor460 tap.
        [Description("Brake")]
        Brake,
        /// <summary>
        /// Undefined is 4, not the default. A direction that was never set reads as CCW, so testing
        /// for an unset direction requires comparing against Undefined explicitly.
        /// </summary>
        [Description("Undefined")]
        Undefined
    }

    /// <summary>
    /// XmlEnum fixes the XML text to Low and High, so renaming a member keeps serialized files
    /// readable; numerically Low is 0 and High is 1.
    /// </summary>
    public enum SpeedRange
    {
        /// <summary>
        /// XmlSerializer writes and reads the XmlEnum text rather than the member name. Text that
        /// matches neither Low nor High makes deserialization throw an InvalidOperationException.
        /// </summary>
        [XmlEnum(Name = "Low"), Description("Low")]
        Low,
        /// <summary>
        /// High is 1. An object whose SpeedRange field is never assigned holds Low.
        /// </summary>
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
        /// <summary>
        /// Technician is 1 and Administrator is 2, numbered by declaration position.
        /// </summary>
        [Description("Technician")]
        Technician,
        [Description("Administrator")]
        Administrator,
        /// <summary>
        /// ENGINEER is an alias of 0 with the same Description. Enum.GetValues therefore yields 0
        /// twice, and ToString() on 0 can return either Engineer or ENGINEER.
        /// </summary>
        [Description("Engineer(Default)")]
        ENGINEER = Engineer,
    }
}
