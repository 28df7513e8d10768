/*
 * Groups a motor type with one application and one program configuration, each held through its
 * interface.
 */
using DorsaTra.Common;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IMotorProgramModel
    {
        MotorType MotorType { get; set; }
        IApplicationDataModel Application { get; set; }
        IProgramConfigurationModel ProgramConfiguration { get; set; }
    }
}
