/*
 * Supplies the Ensite motor settings storage: the constructor sets the inherited MetaDataFileName,
 * and the factory override gives the inherited MetadataRepositoryBase a blank
 * EnsiteMetadataConfiguration when it needs a new settings object.
 */
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.Ensite.DataAccess
{
    public class EnsiteMetadataRepository : MetadataRepositoryBase, IMetadataRepository
    {
        public EnsiteMetadataRepository()
        {
            //tack on the static extension
            MetaDataFileName = "EnsiteMetadataConfiguration" + ".bin1";
        }

        protected override IMetadataConfiguration InitiateMetadataConfigurationObject()
        {
            // The empty initializer leaves every property at its default value.
            return new EnsiteMetadataConfiguration { };
        }
    }
}
