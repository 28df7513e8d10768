/*
 * Holds an application's data: identifying and descriptive strings, a schema version, an integer
 * motor product type, and the list of program configurations it contains.
 */
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IApplicationDataModel
    {
        string Name { get; set; }
        string Version { get; set; }
        string Filter { get; set; }
        string Notes { get; set; }
        string SchemaVersion { get; set; }
        string Customer { get; set; }
        string RMP { get; set; }
        int MotorProductType { get; set; }
        List<MotorProgram.Infrastructure.Models.ProgramConfigurationModel> ProgramConfigurations { get; set; }
    }
}
