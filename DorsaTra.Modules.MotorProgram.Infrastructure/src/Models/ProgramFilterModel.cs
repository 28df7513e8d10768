/*
 * Carries the criteria for selecting motor programs: application name, motor type, publication
 * status, and the motor type ids used for cross programming.
 */
using System.Collections.Generic;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class ProgramFilterModel : IProgramFilterModel
    {
        public string ApplicationName { get; set; }
        public int MotorTypeId { get; set; }
        public MotorProgramPublicationStatus ProgramStatus { get; set; }
        public List<int> CrossProgrammingMotorTypes { get; set; }
    }
}
