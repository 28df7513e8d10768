/*
 * Supplies the metadata repository for this motor family by naming its metadata file and creating
 * the family-specific configuration object that the base repository fills. The base class does the
 * loading.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors._142RR.Infrastructure.Models;

namespace DorsaTra.Motors._142RR
{
    public class MELVAVEL142RRMetadataRepository : MetadataRepositoryBase
    {

        #region constructors
        /// <summary>
        /// MELVAVEL142RRMetadataRepository Constructor
        /// </summary>
        public MELVAVEL142RRMetadataRepository()
        {
            // The base class reads this file name, relative to wherever it resolves metadata
            // files.
            MetaDataFileName = "142RRMetadataConfiguration.bin1";
        }
        #endregion

        #region override methods
        /// <summary>
        /// The base class calls this to get an empty configuration object of the right concrete
        /// type before it loads the metadata.
        /// </summary>
        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            return new _142RRMetadataConfiguration();
        }
        #endregion
    }
}
