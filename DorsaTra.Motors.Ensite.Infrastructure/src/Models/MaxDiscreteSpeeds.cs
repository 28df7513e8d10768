/*
 * Each member's value equals its speed count, which callers cast to int.
 */
namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public enum MaxDiscreteSpeeds
    {
        ThreeSpeeds = 3,
        FiveSpeeds = 5,
        NineSpeeds = 9,

        // The other spellings the Ensite-based families' code (Ensite, EnsiteAir460, MPT51, EnduraProII460,
        // Outdoor460, 142RR) uses for the same counts.
        Five = FiveSpeeds,
        FiveSpeed = FiveSpeeds,
        _5 = FiveSpeeds,
        Nine = NineSpeeds,
        NineSpeed = NineSpeeds,
        _9 = NineSpeeds,
        Max5Speeds = FiveSpeeds,
        Max9Speeds = NineSpeeds,
        Max3DiscreteSpeeds = ThreeSpeeds,
        Max5DiscreteSpeeds = FiveSpeeds,
        FiveSpeedes = FiveSpeeds,
        FIVE = FiveSpeeds,
        FIVE_SPD_SUPPORT = FiveSpeeds,
        Speeds5 = FiveSpeeds,
        Discrete_1_To_5_5Speeds = FiveSpeeds,
        NINE_SPD_SUPPORT = NineSpeeds,
        Speeds9 = NineSpeeds
    }
}
