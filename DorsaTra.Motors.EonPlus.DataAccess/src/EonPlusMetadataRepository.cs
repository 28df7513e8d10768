/*
 * Configures the shared metadata repository to load one motor model's metadata file.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;

namespace DorsaTra.Motors.EonPlus.DataAccess
{
  public class EonPlusMetadataRepository : MetadataRepositoryBase
  {
    public EonPlusMetadataRepository()
    {
      MetaDataFileName = "EonPlusMetadataConfiguration.bin1";
    }

    protected override IMetadataConfiguration InitiateMetadataConfigurationObject() => new EonPlusMetadataConfiguration();
  }
}
