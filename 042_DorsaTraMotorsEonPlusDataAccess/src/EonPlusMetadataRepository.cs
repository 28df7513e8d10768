/*
 * Configures the shared metadata repository to load one motor model's metadata file.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;

namespace DorsaTra.Motors.EonPlus.DataAccess
{
  public class EonPlusMetadataRepository : MetadataRepositoryBase
  {
    public EonPlusMetadataRepository()
    {
      MetaDataFileName = "EonPlusMetadataConfiguration.bin1";
    }
  }
}
