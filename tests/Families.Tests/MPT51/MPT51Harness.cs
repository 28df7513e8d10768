/*
 * The MPT51 family's harness (FamilyHarness): what MPT51MotorProgramModule.DependenciesSetup registers
 * (IMPT51MotorProgramService, the MPT51 cross-programming converter, the MPT51 configuration logic
 * over MPT51MetadataRepository by the product name). The map, speed-tap and metadata files are the
 * shipped ones beside the tests.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Motors.MPT51.CrossProgramming;
using DorsaTra.Motors.MPT51.DataAccess;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using Microsoft.Practices.Unity;

namespace Families.Tests.MPT51
{
    internal sealed class MPT51Harness : FamilyHarness<MPT51Harness>
    {
        private static readonly string ProductName = ProductTypes.MPT51.ToString();

        public MPT51Harness(ILicenseProvider license) : base("MPT51", license) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType<IMPT51MotorProgramService, MPT51MotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>>();
            container.RegisterType<IMPT51CrossProgrammingConverter, MPT51CrossProgrammingConverter>();
            container.RegisterType<IMetadataRepository, MPT51MetadataRepository>(ProductName);
            RegisterConfigurationLogic<MPT51ConfigurationBusinessLogic, MPT51MetadataRepository>(container, ProductName);
        }

        public IMPT51MotorProgramService Service => Resolve<IMPT51MotorProgramService>();

        public IMPT51CrossProgrammingConverter Converter => Resolve<IMPT51CrossProgrammingConverter>();

        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductName);
    }
}
