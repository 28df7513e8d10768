using System;
using System.ComponentModel;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    /// <summary>
    /// Mark properties as not secured to avoid traversing their members
    /// </summary>
    [Description("Mark properties as not secured to avoid traversing their members")]
    [AttributeUsage(AttributeTargets.Property)]
    public class NotSecuredValueAttribute : Attribute
    {
    }
}
