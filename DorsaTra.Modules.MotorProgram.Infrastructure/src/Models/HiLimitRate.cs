/*
 * Pairs an optional numeric rate with its description. A null Value allows an entry with no
 * number.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class HiLimitRate
    {
        public HiLimitRate(double? value, string description)
        {
            Value = value;
            Description = description;
        }

        public double? Value { get; set; }

        public string Description { get; set; }
    }
}
