/*
 * The Outdoor460 family's harness (FamilyHarness): what Outdoor460MotorProgramModule.DependenciesSetup
 * registers (IOutdoor460MotorProgramService -> Outdoor460MotorProgramService<UserMemoryOutdoor460,
 * SecondaryUserMemoryOutdoor460>, the Outdoor460 configuration logic over Outdoor460MetadataRepository
 * by the product name). The families built on Outdoor460 (MELVAVEL142RII460) add their module's
 * registrations to its Container.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using Microsoft.Practices.Unity;

namespace Families.Tests.Outdoor460
{
    /// <summary>
    /// Builds the test container for the Outdoor460 family. The members below resolve the family's
    /// program service and its configuration logic from that container.
    /// </summary>
    internal sealed class Outdoor460Harness : FamilyHarness<Outdoor460Harness>
    {
        /// <summary>
        /// Hands the family name and the licence the test chose to the base. The tests pass a
        /// TestLicense with or without grants to change what the configuration logic offers.
        /// </summary>
        public Outdoor460Harness(ILicenseProvider license) : base("Outdoor460", license) { }

        protected override void Register(IUnityContainer container)
        {
            // An unnamed registration, so Service resolves it by the interface alone. The generic
            // arguments fix the primary and secondary user memory types that the service reads and
            // writes.
            container.RegisterType<IOutdoor460MotorProgramService, Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>>();
            // The metadata repository is registered under the ProductTypes.Outdoor name. That is
            // the same key the configuration logic is registered under on the next line and
            // resolved with by ConfigurationLogic.
            container.RegisterType<IMetadataRepository, Outdoor460MetadataRepository>(ProductTypes.Outdoor.ToString());
            RegisterConfigurationLogic<Outdoor460ConfigurationBusinessLogic, Outdoor460MetadataRepository>(container, ProductTypes.Outdoor.ToString());
        }

        /// <summary>
        /// Resolves through the base on every access rather than keeping an instance.
        /// </summary>
        public IOutdoor460MotorProgramService Service => Resolve<IOutdoor460MotorProgramService>();

        /// <summary>
        /// Must use the same ProductTypes.Outdoor key as the registration in Register, or the named
        /// IConfigurationBusinessLogic is not found.
        /// </summary>
        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString());
    }
}
