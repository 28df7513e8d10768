/*
 * The horsepower choices of the Outdoor460 lab editor (the Id of its selected horsepower item),
 * with the motor horsepower codes; each picks the map's default column for that horsepower.
 */
namespace DorsaTra.Motors.Outdoor460.Models
{
    public enum MotorHorsepowers
    {
        Onethird = 0x03,
        OneHalf = 0x04,
        ThreeQuarter = 0x05,
        One = 0x06
    }
}
