/*
 * Combines an application record and a program configuration for saving. The user-memory
 * constructor takes only the product type from that memory for the application, while the
 * configuration keeps the memory object itself.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Defines motor program with application attributes. This model is used to save the model to xml.
    /// </summary>
    public class MotorProgramModel : MotorProgramModelBase
    {
        public MotorProgramModel()
        {
        }
        public MotorProgramModel(UserMemory userMemory, IProgramConfigurationModel programConfiguration)
        {
            Application=new ApplicationDataModel(userMemory);
            ProgramConfiguration=programConfiguration;
            // Runs after ProgramConfiguration is assigned; a null programConfiguration throws
            // here.
            ProgramConfiguration.UserMemory = userMemory;
        }
    }
}
