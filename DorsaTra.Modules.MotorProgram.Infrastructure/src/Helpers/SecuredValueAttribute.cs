using System;
using System.ComponentModel;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    /// <summary>
    /// Mark string properties as secured to be encrypted within parent class
    /// </summary>
    [Description("Mark string properties as secured to be encrypted within parent class")]
    [AttributeUsage(AttributeTargets.Property)]
    public class SecuredValueAttribute : Attribute
    {
    }
}
