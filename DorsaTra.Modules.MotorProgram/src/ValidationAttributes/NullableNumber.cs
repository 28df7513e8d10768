/*
 * Accepts null or empty input, and otherwise requires text that int.TryParse reads as a 32-bit
 * integer. So "12" passes, while "1.5" or "3000000000" fails.
 */
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false)]
    public class NullableNumber : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null || value.ToString().Length == 0)
            {
                return true;
            }

            int number;
            if(int.TryParse(value.ToString(), out number))
            {
                return true;
            }

            return false;
        }
    }
}
