/*
 * Marks a name as taken when a program of any application on any registered motor has the same
 * name, ignoring case. With no service or no registered motors, every name passes.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false)]
    public class UniqueProgramName : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var shared = ServiceLocator.Current.GetInstance<ISharedVariablesService>();

            if (shared?.RegisteredMotors == null ||  shared.RegisteredMotors.Count == 0)
            {
                return true;
            }

            // Null application lists, null program lists and null names are skipped. ToLower uses
            // the current culture. A null value becomes empty text, so it matches no named
            // program.
            return !shared.RegisteredMotors.Any(m => m.Applications != null
                                                && m.Applications.Any(a => a.Programs != null
                                                                        && a.Programs.Any(p => p.Name?.ToLower() == System.Convert.ToString(value).ToLower())));
        }
    }
}
