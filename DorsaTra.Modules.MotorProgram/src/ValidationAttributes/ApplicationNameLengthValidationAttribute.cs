/*
 * Rejects a name when the application path's length plus the name's length is over 260 characters.
 * The settings service is looked up on every check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.Practices.ServiceLocation;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ApplicationNameLengthValidationAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            // A name not yet set is left to other checks.
            if(value == null)
            {
                return true;
            }

            // Example: a 250-character path with an 11-character name sums to 261 and fails, while
            // a 10-character name reaches exactly 260 and passes.
            if(ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>().FilePaths.ApplicationPath.Length + value.ToString().Length > 260)
            {
                return false;
            }

            return true;
        }
    }
}
