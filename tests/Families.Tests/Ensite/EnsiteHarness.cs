/*
 * The Ensite family's harness (FamilyHarness): what the Ensite and EnsiteAir modules register (the
 * family's program services behind their interfaces, the Ensite configuration logic over its metadata
 * repository by the product name), and what the EnsiteAir460 module registers (its service and
 * configuration logic).
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.DataAccess;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;
using DorsaTra.Motors.EnsiteAir.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.BusinessLogic;
using DorsaTra.Motors.EnsiteAir460.DataAccess;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using Microsoft.Practices.Unity;

namespace Families.Tests.Ensite
{
    internal sealed class EnsiteHarness : FamilyHarness<EnsiteHarness>
    {
        public EnsiteHarness(ILicenseProvider license) : base("Ensite", license) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType<IEnsiteMotorProgramService, EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite>>();
            container.RegisterType<IEnsiteAirMotorProgramService, EnsiteAirMotorProgramService<UserMemoryEnsiteAir, SecondaryUserMemoryEnsite>>();
            container.RegisterType<IMetadataRepository, EnsiteMetadataRepository>(ProductTypes.Ensite.ToString());
            RegisterConfigurationLogic<EnsiteConfigurationBusinessLogic, EnsiteMetadataRepository>(container, ProductTypes.Ensite.ToString());
            container.RegisterType<IEnsiteAir460MotorProgramService, EnsiteAir460MotorProgramService<UserMemoryEnsiteAir460, SecondaryUserMemoryEnsiteAir460>>();
            container.RegisterType<IMetadataRepository, EnsiteAir460MetadataRepository>(ProductTypes.EnsiteAir460.ToString());
            RegisterConfigurationLogic<ConfigurationBusinessLogicBase, EnsiteAir460MetadataRepository>(container, ProductTypes.EnsiteAir460.ToString());
        }

        public IEnsiteMotorProgramService EnsiteService => Resolve<IEnsiteMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypes.Ensite.ToString());

        public IEnsiteAir460MotorProgramService EnsiteAir460Service => Resolve<IEnsiteAir460MotorProgramService>();

        public IConfigurationBusinessLogic EnsiteAir460ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypes.EnsiteAir460.ToString());

        public IEnsiteAirMotorProgramService EnsiteAirService => Resolve<IEnsiteAirMotorProgramService>();
    }
}
