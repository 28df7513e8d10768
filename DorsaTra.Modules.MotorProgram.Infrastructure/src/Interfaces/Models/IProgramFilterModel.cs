/*
 * Filter criteria for programs: an application name, a motor type id and a list of
 * cross-programming motor types.
 */
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IProgramFilterModel
    {
        string ApplicationName { get; set; }
        int MotorTypeId { get; set;}
        List<int> CrossProgrammingMotorTypes { get; set; }
    }
}
