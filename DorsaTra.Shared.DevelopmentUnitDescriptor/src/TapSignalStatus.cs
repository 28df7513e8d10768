/*
 * Bit flags giving, for each of five taps, whether the tap was on with its signal off or off with
 * its signal on, and several flags may combine.
 */
namespace DorsaTra.Shared.DevelopmentUnitDescriptor
{
    using System;

    [Flags]
    public enum TapSignalStatus : ushort
    {
        NONE = 0x00,

        TAP1_ON_SIGNAL_OFF = 0x01,

        TAP1_OFF_SIGNAL_ON = 0x02,

        TAP2_ON_SIGNAL_OFF = 0x04,

        TAP2_OFF_SIGNAL_ON = 0x08,

        TAP3_ON_SIGNAL_OFF = 0X10,

        TAP3_OFF_SIGNAL_ON = 0x20,

        TAP4_ON_SIGNAL_OFF = 0x40,

        TAP4_OFF_SIGNAL_ON = 0x80,

        TAP5_ON_SIGNAL_OFF = 0x100,

        TAP5_OFF_SIGNAL_ON = 0x200,

        // Names the EonC descriptor uses: TapNOff = tap on but its signal off, TapNOn the reverse.
        Tap1Off = TAP1_ON_SIGNAL_OFF,
        Tap1On = TAP1_OFF_SIGNAL_ON,
        Tap2Off = TAP2_ON_SIGNAL_OFF,
        Tap2On = TAP2_OFF_SIGNAL_ON,
        Tap3Off = TAP3_ON_SIGNAL_OFF,
        Tap3On = TAP3_OFF_SIGNAL_ON,
        // Names the Ensite family's descriptors use: TNFailed = tap on but its signal off, TNDetected the reverse.
        T1Failed = TAP1_ON_SIGNAL_OFF,
        T1Detected = TAP1_OFF_SIGNAL_ON,
        T2Failed = TAP2_ON_SIGNAL_OFF,
        T2Detected = TAP2_OFF_SIGNAL_ON,
        T3Failed = TAP3_ON_SIGNAL_OFF,
        T3Detected = TAP3_OFF_SIGNAL_ON,
        T4Failed = TAP4_ON_SIGNAL_OFF,
        T4Detected = TAP4_OFF_SIGNAL_ON,
        T5Failed = TAP5_ON_SIGNAL_OFF,
        T5Detected = TAP5_OFF_SIGNAL_ON,
        // Names the MPT51 descriptor uses: ShortLineN = tap on but its signal off, OpenLineN the reverse.
        ShortLine1 = TAP1_ON_SIGNAL_OFF, OpenLine1 = TAP1_OFF_SIGNAL_ON,
        ShortLine2 = TAP2_ON_SIGNAL_OFF, OpenLine2 = TAP2_OFF_SIGNAL_ON,
        ShortLine3 = TAP3_ON_SIGNAL_OFF, OpenLine3 = TAP3_OFF_SIGNAL_ON,
        ShortLine4 = TAP4_ON_SIGNAL_OFF, OpenLine4 = TAP4_OFF_SIGNAL_ON,
        ShortLine5 = TAP5_ON_SIGNAL_OFF, OpenLine5 = TAP5_OFF_SIGNAL_ON,
        // Names the EnduraProII descriptor uses: TapNBroken = tap on but its signal off, TapNShorted the reverse.
        TapsNone = NONE,
        Tap1Broken = TAP1_ON_SIGNAL_OFF, Tap1Shorted = TAP1_OFF_SIGNAL_ON,
        Tap2Broken = TAP2_ON_SIGNAL_OFF, Tap2Shorted = TAP2_OFF_SIGNAL_ON,
        Tap3Broken = TAP3_ON_SIGNAL_OFF, Tap3Shorted = TAP3_OFF_SIGNAL_ON,
        Tap4Broken = TAP4_ON_SIGNAL_OFF, Tap4Shorted = TAP4_OFF_SIGNAL_ON,
        Tap5Broken = TAP5_ON_SIGNAL_OFF, Tap5Shorted = TAP5_OFF_SIGNAL_ON,
        // Names the 142RR descriptor uses: Pending = nothing found yet, TapNOnShorts.. = tap on but its signal off,
        // TapNOffShorts.. the reverse.
        Pending = NONE,
        Tap1OnShortsToTaps4and5 = TAP1_ON_SIGNAL_OFF,
        Tap1OffShortsToTap4and5 = TAP1_OFF_SIGNAL_ON,
        Tap2OnShortsToTaps3and5 = TAP2_ON_SIGNAL_OFF,
        Tap2OffShortsToTaps3and5 = TAP2_OFF_SIGNAL_ON,
        Tap3OnShortsToTaps2and4 = TAP3_ON_SIGNAL_OFF,
        Tap3OffShortsToTaps2and4 = TAP3_OFF_SIGNAL_ON,
        // Names the Outdoor460 dev unit uses: TapNHigh = signal on while the tap is off, TapNLow = tap on but its signal off.
        Tap1High = TAP1_OFF_SIGNAL_ON, Tap1Low = TAP1_ON_SIGNAL_OFF,
        Tap2High = TAP2_OFF_SIGNAL_ON, Tap2Low = TAP2_ON_SIGNAL_OFF,
        Tap3High = TAP3_OFF_SIGNAL_ON, Tap3Low = TAP3_ON_SIGNAL_OFF,
        Tap4High = TAP4_OFF_SIGNAL_ON, Tap4Low = TAP4_ON_SIGNAL_OFF,
        Tap5High = TAP5_OFF_SIGNAL_ON, Tap5Low = TAP5_ON_SIGNAL_OFF,
    }
}
