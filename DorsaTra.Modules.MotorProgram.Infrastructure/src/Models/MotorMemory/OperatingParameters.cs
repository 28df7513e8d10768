/*
 * Defines two sets of motor ratings: horsepower and supply voltage class. Each member carries
 * Description text for display. HorsePower members also fix their XML name, so the serialized
 * spelling follows the attribute rather than the member name.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{

    #region TestMode Settings
    /// <summary>
    /// Test demand source of the Eon user memory, by the code held in the low two bits of _nvFlg3_23.
    /// </summary>
    public enum TestMode
    {
        RampUpAndDown = 0,
        RampUp = 1,
        RampDown = 2,
        None = 3,
    }

    /// <summary>
    /// Codes are explicit, not contiguous and not in size order: OneHalf is 0x04, FiveEights 0x0B
    /// and ThreePointSeven 0x0F. Ratings therefore can't be compared or range-checked by numeric
    /// value. Every rating except Unknown fits in one byte, the largest being Fifteen at 0xD7,
    /// which is 215.
    /// </summary>
    public enum HorsePower
    {
        [System.Xml.Serialization.XmlEnum(Name = "OneFifth")]
        [System.ComponentModel.Description("1/5 HP")]
        OneFifth = 0x01,
        [System.Xml.Serialization.XmlEnum(Name = "OneFifthSpecial")]
        [System.ComponentModel.Description("1/5 Special HP")]
        OneFifthSpecial = 0x11,
        [System.Xml.Serialization.XmlEnum(Name = "OneQuarter")]
        [System.ComponentModel.Description("1/4 HP")]
        OneQuarter = 0x02,
        [System.Xml.Serialization.XmlEnum(Name = "OneQuarterSpecial")]
        [System.ComponentModel.Description("1/4 Special HP")]
        OneQuarterSpecial = 0x12,
        [System.Xml.Serialization.XmlEnum(Name = "OneThird")]
        [System.ComponentModel.Description("1/3 HP")]
        OneThird = 0x03,
        [System.Xml.Serialization.XmlEnum(Name = "OneThirdSpecial")]
        [System.ComponentModel.Description("1/3 Special HP")]
        OneThirdSpecial = 0x13,
        [System.Xml.Serialization.XmlEnum(Name = "OneThirdExtraSpecial")]
        [System.ComponentModel.Description("1/3 Extra Special HP")]
        OneThirdExtraSpecial = 0x43,
        [System.Xml.Serialization.XmlEnum(Name = "OneHalf")]
        [System.ComponentModel.Description("1/2 HP")]
        OneHalf = 0x04,
        [System.Xml.Serialization.XmlEnum(Name = "OneHalfSpecial")]
        [System.ComponentModel.Description("1/2 Special HP")]
        OneHalfSpecial = 0x14,
        [System.Xml.Serialization.XmlEnum(Name = "FiveEights")]
        [System.ComponentModel.Description("5/8 HP")]
        FiveEights = 0x0B,
        [System.Xml.Serialization.XmlEnum(Name = "ThreeQuarter")]
        [System.ComponentModel.Description("3/4 HP")]
        ThreeQuarter = 0x05,
        [System.Xml.Serialization.XmlEnum(Name = "ThreeQuarterSpecial")]
        [System.ComponentModel.Description("3/4 Special HP")]
        ThreeQuarterSpecial = 0x15,
        [System.Xml.Serialization.XmlEnum(Name = "ThreeQuarterExtraSpecial")]
        [System.ComponentModel.Description("3/4 Extra Special HP")]
        ThreeQuarterExtraSpecial = 0x45,
        [System.Xml.Serialization.XmlEnum(Name = "One")]
        [System.ComponentModel.Description("1 HP")]
        One = 0x06,
        [System.Xml.Serialization.XmlEnum(Name = "OneSpecial")]
        [System.ComponentModel.Description("1 Special HP")]
        OneSpecial = 0x16,
        [System.Xml.Serialization.XmlEnum(Name = "OneExtraSpecial")]
        [System.ComponentModel.Description("1 Extra Special HP")]
        OneExtraSpecial = 0x46,
        [System.Xml.Serialization.XmlEnum(Name = "OnePointEight")]
        [System.ComponentModel.Description("1.8 HP")]
        OnePointEight = 0x07,
        [System.Xml.Serialization.XmlEnum(Name = "OneTwentieth")]
        [System.ComponentModel.Description("1/20 HP")]
        OneTwentieth = 0x25,
        [System.Xml.Serialization.XmlEnum(Name = "OneFifteenth")]
        [System.ComponentModel.Description("1/15 HP")]
        OneFifteenth = 0x26,
        [System.Xml.Serialization.XmlEnum(Name = "OneTenth")]
        [System.ComponentModel.Description("1/10 HP")]
        OneTenth = 0x27,
        [System.Xml.Serialization.XmlEnum(Name = "OneSixth")]
        [System.ComponentModel.Description("1/6 HP")]
        OneSixth = 0x28,
        /// <summary>
        /// XmlSerializer reads and writes this member as OneEight, not OneEighth, so the XML text
        /// and the member name differ.
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "OneEight")]
        [System.ComponentModel.Description("1/8 HP")]
        OneEighth = 0x29,
        /// <summary>
        /// Likewise serialized as OneEightSpecial.
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "OneEightSpecial")]
        [System.ComponentModel.Description("1/8 Special HP")]
        OneEighthSpecial = 0x69,
        /// <summary>
        /// ThreePointSeven, at 0x0F, sits numerically below Three at 0xCB despite being the larger
        /// rating.
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "ThreePointSeven")]
        [System.ComponentModel.Description("3.7 HP")]
        ThreePointSeven = 0x0F,
        [System.Xml.Serialization.XmlEnum(Name = "Three")]
        [System.ComponentModel.Description("3 HP")]
        Three = 0xCB,
        [System.Xml.Serialization.XmlEnum(Name = "Five")]
        [System.ComponentModel.Description("5 HP")]
        Five = 0xCD,
        [System.Xml.Serialization.XmlEnum(Name = "SevenPointFive")]
        [System.ComponentModel.Description("7.5 HP")]
        SevenPointFive = 0xCF,
        [System.Xml.Serialization.XmlEnum(Name = "Ten")]
        [System.ComponentModel.Description("10 HP")]
        Ten = 0xD2,
        [System.Xml.Serialization.XmlEnum(Name = "Fifteen")]
        [System.ComponentModel.Description("15 HP")]
        Fifteen = 0xD7,

        /// <summary>
        /// Unknown is Int32.MaxValue, outside the byte range, so casting any byte to HorsePower
        /// never yields it. It has no XmlEnum or Description, so XML uses the name Unknown and
        /// reading its Description finds no attribute.
        /// </summary>
        // Larger ratings and the short names that the Ensite, EnsiteAir460 and 460-volt code uses.
        [System.ComponentModel.Description("1 1/2 HP")]
        OneAndHalf = 0x08,
        [System.ComponentModel.Description("2 HP")]
        Two = 0x09,
        [System.ComponentModel.Description("2 1/2 HP")]
        TwoAndHalf = 0x0A,
        [System.ComponentModel.Description("4 HP")]
        Four = 0x0C,
        // MELVAVEL30 motor models (UserMemoryMELVAVEL30.GetFullOutputTorque), on the free five-bit _nvContType codes.
        [System.ComponentModel.Description("MELVAVEL30 80-050-0027 EC IL")]
        MELVAVEL30_80_050_0027_EC_IL = 0x0D,
        [System.ComponentModel.Description("MELVAVEL30 80-050-0027 EC OC")]
        MELVAVEL30_80_050_0027_EC_OC = 0x0E,
        [System.ComponentModel.Description("MELVAVEL30 66-050-0015 EC IL")]
        MELVAVEL30_66_050_0015_EC_IL = 0x10,
        [System.ComponentModel.Description("MELVAVEL30 66-050-0015 EC OC")]
        MELVAVEL30_66_050_0015_EC_OC = 0x17,
        [System.ComponentModel.Description("MELVAVEL30 35-050-0007 EC IL")]
        MELVAVEL30_35_050_0007_EC_IL = 0x18,
        [System.ComponentModel.Description("MELVAVEL30 42-050-0013 EC IL")]
        MELVAVEL30_42_050_0013_EC_IL = 0x19,
        [System.ComponentModel.Description("MELVAVEL30 42-050-0013 EC OC")]
        MELVAVEL30_42_050_0013_EC_OC = 0x1A,
        [System.ComponentModel.Description("MELVAVEL30 28-050-0007 EC IL")]
        MELVAVEL30_28_050_0007_EC_IL = 0x1B,
        [System.ComponentModel.Description("MELVAVEL30 28-050-0007 EC OC")]
        MELVAVEL30_28_050_0007_EC_OC = 0x1C,
        [System.ComponentModel.Description("TRANCO EC 3P000 3/8 7.1 M5/8 IL")]
        TRANCO_EC_3P000_3_8_7_1_M5_8_IL = 0x1D,
        // Endura (Hp*) and EnduraPro (hp*) ratings of the audit torque tables; codes are stand-ins of this build.
        [System.ComponentModel.Description("5 HP")]
        Hp5 = 0x30,
        [System.ComponentModel.Description("7 HP")]
        Hp7 = 0x31,
        [System.ComponentModel.Description("10 HP")]
        Hp10 = 0x32,
        [System.ComponentModel.Description("15 HP")]
        Hp15 = 0x33,
        [System.ComponentModel.Description("9 HP")]
        Hp9 = 0x34,
        [System.ComponentModel.Description("12 HP")]
        Hp12 = 0x35,
        [System.ComponentModel.Description("18 HP")]
        Hp18 = 0x36,
        [System.ComponentModel.Description("25 HP")]
        Hp25 = 0x37,
        [System.ComponentModel.Description("6 HP")]
        hp6 = 0x38,
        [System.ComponentModel.Description("5 HP")]
        hp5 = 0x39,
        [System.ComponentModel.Description("4 HP")]
        hp4 = 0x3A,
        [System.ComponentModel.Description("3 HP")]
        hp3 = 0x3B,
        [System.ComponentModel.Description("1.7 HP")]
        hp1_7 = 0x3C,
        [System.ComponentModel.Description("2.5 HP")]
        hp2_5 = 0x3D,
        [System.ComponentModel.Description("3.8 HP")]
        hp3_8 = 0x3E,
        [System.ComponentModel.Description("5.1 HP")]
        hp5_1 = 0x3F,
        // Ensite: its 1/3-1 HP rating and the X13/Endura ratings its cross-programming converter accepts.
        [System.ComponentModel.Description("1/3 - 1 HP")]
        OneThirdToOneHP = 0x50,
        [System.ComponentModel.Description("12")]
        Twelve = 0x51,
        [System.ComponentModel.Description("16")]
        Sixteen = 0x52,
        [System.ComponentModel.Description("20")]
        Twenty0 = 0x53,
        [System.ComponentModel.Description("837")]
        EightThirtySeven = 0x54,
        Unknown = Int32.MaxValue, 
    }
    /// <summary>
    /// Voltage classes are numbered 1 to 4, with Unknown at 0, so a default or unset value reads as
    /// Unknown with empty Description text.
    /// </summary>
    public enum MotorVoltageType
    {
        [System.ComponentModel.Description("")]
        Unknown = 0, 
        /// <summary>
        /// The Description includes the unit, so V230 reads "230 V".
        /// </summary>
        [System.ComponentModel.Description("115 V")]
        V115 = 1, 
        [System.ComponentModel.Description("230 V")]
        V230 = 2,
        [System.ComponentModel.Description("277 V")]
        V277 = 3, 
        [System.ComponentModel.Description("460 V")]
        V460 = 4,
        [System.ComponentModel.Description("80 VDC")]
        V80VDC = 5,
        [System.ComponentModel.Description("Slave")]
        Slave = 6,
    }

    #endregion actual settings
}
