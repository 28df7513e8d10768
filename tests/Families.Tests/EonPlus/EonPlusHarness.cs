/*
 * The EON+ family's harness (FamilyHarness): the registrations of EonPlusMotorProgramModule
 * .DependenciesSetup (program service, configuration logic over the EON+ metadata repository, by the
 * product type's name) and the motor type the module publishes. The licence supports EON+ only.
 * The files the family reads beside the program (memory-map definitions, EON+ metadata) are the ones
 * DorsaTra.Motors.EonPlus.Infrastructure and DorsaTra.Motors.Eon.Infrastructure ship.
 */
using System.Collections.Generic;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.DataAccess;
using DorsaTra.Motors.EonPlus.Infrastructure.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Constants = DorsaTra.Motors.EonPlus.Infrastructure.Constants;

namespace Families.Tests.EonPlus
{
    internal sealed class EonPlusHarness : FamilyHarness<EonPlusHarness>
    {
        public static readonly string ProductTypeName = Constants.MotorTypeIdentifier.ToString();

        public EonPlusHarness() : base("EonPlus", new TestLicense { Products = { ProductTypes.EonPlus } }) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType<IEonPlusMotorProgramService, EonPlusMotorProgramService>();
            container.RegisterType<IMotorProgramService, EonPlusMotorProgramService>(ProductTypeName);
            container.RegisterType<IMetadataRepository, EonPlusMetadataRepository>(ProductTypeName);
            RegisterConfigurationLogic<EonPlusConfigurationBusinessLogic, EonPlusMetadataRepository>(container, ProductTypeName);

            // What the module's base publishes when the licence supports the type (MotorTypeRegisteredEvent).
            container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = (int)Constants.MotorTypeIdentifier, Title = "EON+" });
        }

        public IEonPlusMotorProgramService Service => Resolve<IEonPlusMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypeName);

        public static ApplicationDataModel NewApplication(string name) => new ApplicationDataModel
        {
            Name = name,
            Customer = Customer,
            MotorProductType = (int)Constants.MotorTypeIdentifier,
            ProgramConfigurations = new List<ProgramConfigurationModel>()
        };
    }
}
