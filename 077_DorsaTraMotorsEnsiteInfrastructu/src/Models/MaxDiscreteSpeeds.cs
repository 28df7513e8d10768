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

        // The other spellings the Ensite family's code uses for the same counts.
        Five = FiveSpeeds,
        FiveSpeed = FiveSpeeds,
        _5 = FiveSpeeds,
        Nine = NineSpeeds,
        NineSpeed = NineSpeeds,
        _9 = NineSpeeds
    }
}
