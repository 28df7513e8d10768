/*
 * Loads the metadata configuration in a single call with no parameters.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess
{
    public interface IMetadataRepository
    {
        IMetadataConfiguration GetMetadata();
    }
}
