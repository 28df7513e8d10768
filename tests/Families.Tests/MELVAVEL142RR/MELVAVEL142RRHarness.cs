/*
 * The MELVAVEL142RR family's harness (FamilyHarness): what MELVAVEL142RRProgramModule
 * .DependenciesSetup registers (the 142RR program service behind I142RRMotorProgramService, the
 * 142RR configuration logic over its metadata repository by the product type's name).
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors._142RR;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Business_logic;
using DorsaTra.Shared.Licensing.Interfaces;
using Microsoft.Practices.Unity;

namespace Families.Tests.MELVAVEL142RR
{
    internal sealed class MELVAVEL142RRHarness : FamilyHarness<MELVAVEL142RRHarness>
    {
        /// <summary>The name the module registers the family's services under.</summary>
        public static readonly string ProductTypeName = ((ProductTypes)42).ToString();

        public MELVAVEL142RRHarness(ILicenseProvider license) : base("142RR", license) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType(typeof(I142RRMotorProgramService), typeof(MELVAVEL142RRMotorProgramService));
            container.RegisterType(typeof(IMotorProgramService), typeof(MELVAVEL142RRMotorProgramService), ProductTypeName);
            container.RegisterType<IMetadataRepository, MELVAVEL142RRMetadataRepository>(ProductTypeName);
            RegisterConfigurationLogic<MELVAVEL142RRConfigurationBusinessLogic, MELVAVEL142RRMetadataRepository>(container, ProductTypeName);
        }

        public MELVAVEL142RRMotorProgramService Service => (MELVAVEL142RRMotorProgramService)Resolve<I142RRMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypeName);
    }
}
