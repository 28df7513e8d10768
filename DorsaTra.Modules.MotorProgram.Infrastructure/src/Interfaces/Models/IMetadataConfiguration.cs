/*
 * Common type of the metadata configurations (MetadataConfiguration and the per-motor-type
 * configurations derived from it) that the metadata repositories load; callers cast it to the
 * concrete configuration they need.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IMetadataConfiguration
    {
    }
}
