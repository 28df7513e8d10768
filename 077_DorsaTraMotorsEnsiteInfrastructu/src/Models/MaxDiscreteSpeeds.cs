/*
 * Each member's value equals its speed count, which callers cast to int.
 */
namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public enum MaxDiscreteSpeeds
    {
        ThreeSpeeds = 3,
        FiveSpeeds = 5,
        NineSpeeds = 9
    }
}
