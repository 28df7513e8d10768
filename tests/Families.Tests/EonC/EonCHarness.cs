/*
 * The EonC family's harness (FamilyHarness): the registrations of EonCProgramModule.DependenciesSetup
 * that need no view (IEonCMotorProgramService, IMotorProgramService and the configuration logic over
 * the EonC metadata repository, by the product type's name) and the motor type the module publishes. The licence supports EonC only. The
 * memory-map definitions and the metadata are the files the EonC assemblies and DorsaTra.Motors ship (their data/).
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonC;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Constants = DorsaTra.Motors.EonC.Infrastructure.Constants;

namespace Families.Tests.EonC
{
    internal sealed class EonCHarness : FamilyHarness<EonCHarness>
    {
        public static readonly string ProductTypeName = Constants.MotorTypeIdentifier.ToString();

        public EonCHarness() : base("EonC", new TestLicense { Products = { ProductTypes.EonC } }) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType<IEonCMotorProgramService, EonCMotorProgramService>();
            container.RegisterType<IMotorProgramService, EonCMotorProgramService>(ProductTypeName);
            container.RegisterType<IMetadataRepository, EonCMetadataRepository>(ProductTypeName);
            RegisterConfigurationLogic<EonCConfigurationBusinessLogic, EonCMetadataRepository>(container, ProductTypeName);

            // What the module's base publishes when the licence supports the type (MotorTypeRegisteredEvent).
            container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = (int)Constants.MotorTypeIdentifier, Title = "EONc" });
        }

        public IEonCMotorProgramService Service => Resolve<IEonCMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypeName);
    }
}
