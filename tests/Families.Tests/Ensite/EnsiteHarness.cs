/*
 * The Ensite family's harness (FamilyHarness): what the Ensite, EnsiteAir and EnduraProII modules
 * register (the family's program services behind their interfaces, each configuration logic over its
 * metadata repository by the product name), and what the EnsiteAir460 module registers (its service
 * and configuration logic).
 */
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.DataAccess;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.BusinessLogic;
using DorsaTra.Motors.EnduraProII.DataAccess;
using DorsaTra.Motors.EnduraProII.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;
using DorsaTra.Motors.EnsiteAir.DataAccess;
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
    /// <summary>
    /// The harness passes itself as the generic argument of FamilyHarness, and Register fills the
    /// container with the family's types.
    /// </summary>
    internal sealed class EnsiteHarness : FamilyHarness<EnsiteHarness>
    {
        public EnsiteHarness(ILicenseProvider license) : base("Ensite", license) { }

        protected override void Register(IUnityContainer container)
        {
            // The program services are registered without a name, so the parameterless Resolve
            // calls below find them. Each service is closed over its own user memory type.
            // EnsiteAir and EnduraProII reuse SecondaryUserMemoryEnsite, while EnsiteAir460 has
            // its own secondary memory.
            container.RegisterType<IEnsiteMotorProgramService, EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite>>();
            container.RegisterType<IEnsiteAirMotorProgramService, EnsiteAirMotorProgramService<UserMemoryEnsiteAir, SecondaryUserMemoryEnsite>>();
            // The configuration logics are registered under the product type's ToString name.
            // Resolving needs that same string, as the properties below pass it.
            RegisterConfigurationLogic<EnsiteAirConfigurationBusinessLogic, EnsiteAirMetadataRepository>(container, ProductTypes.EnsiteAir.ToString());
            container.RegisterType<IEnduraProIIMotorProgramService, EnduraProIIMotorProgramService<UserMemoryEnduraProII, SecondaryUserMemoryEnsite>>();
            RegisterConfigurationLogic<EnduraProIIConfigurationBusinessLogic, EnduraProIIMetadataRepository>(container, ProductTypes.EnduraProII.ToString());
            // Only Ensite and EnsiteAir460 also register a named IMetadataRepository here.
            // EnsiteAir and EnduraProII get their repositories only through
            // RegisterConfigurationLogic.
            container.RegisterType<IMetadataRepository, EnsiteMetadataRepository>(ProductTypes.Ensite.ToString());
            RegisterConfigurationLogic<EnsiteConfigurationBusinessLogic, EnsiteMetadataRepository>(container, ProductTypes.Ensite.ToString());
            container.RegisterType<IEnsiteAir460MotorProgramService, EnsiteAir460MotorProgramService<UserMemoryEnsiteAir460, SecondaryUserMemoryEnsiteAir460>>();
            container.RegisterType<IMetadataRepository, EnsiteAir460MetadataRepository>(ProductTypes.EnsiteAir460.ToString());
            // EnsiteAir460's configuration logic is ConfigurationBusinessLogicBase itself, not a
            // family subclass.
            RegisterConfigurationLogic<ConfigurationBusinessLogicBase, EnsiteAir460MetadataRepository>(container, ProductTypes.EnsiteAir460.ToString());
        }

        /// <summary>
        /// RegisterType with no lifetime manager is transient in Unity, so each read of a service
        /// property resolves a new service instance.
        /// </summary>
        public IEnsiteMotorProgramService EnsiteService => Resolve<IEnsiteMotorProgramService>();

        /// <summary>
        /// This is the Ensite product's logic. The EnsiteAir and EnduraProII logics are resolved by
        /// their own names in the tests.
        /// </summary>
        public IConfigurationBusinessLogic ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypes.Ensite.ToString());

        public IEnsiteAir460MotorProgramService EnsiteAir460Service => Resolve<IEnsiteAir460MotorProgramService>();

        public IConfigurationBusinessLogic EnsiteAir460ConfigurationLogic => Resolve<IConfigurationBusinessLogic>(ProductTypes.EnsiteAir460.ToString());

        public IEnsiteAirMotorProgramService EnsiteAirService => Resolve<IEnsiteAirMotorProgramService>();

        public IEnduraProIIMotorProgramService EnduraProIIService => Resolve<IEnduraProIIMotorProgramService>();

        /// <summary>
        /// The box stand-in's options for a motor of the family whose first memory is <paramref name="motor"/>
        /// (saved as the project's own code writes it) with the product type in _nvMPT, as the factory leaves it.
        /// </summary>
        public string BoxArgs(UserMemory motor, ProductTypes productType)
        {
            // The caller's memory is changed in place, not copied. The checksums are recalculated
            // after the product type byte is written so that they cover it.
            motor.UpdateByteValueAt("_nvMPT", (byte)productType);
            motor.RecalculateStoredChecksums();
            // The image is named by the numeric product type. For example, EnsiteAir (41) gives
            // "41.s19", so two calls for the same product type write the same file.
            var image = Path.Combine(ApplicationFolder, (int)productType + ".s19");
            motor.SaveToMotorolaHexFile(image);
            // Here --mpt takes the product type in decimal, for example "--mpt 54" for
            // EnduraProII, with the map type and image base fixed for every family this harness
            // serves.
            return "--no-aldaza --timeout 120 --box-args \"--mpt " + (int)productType + " --map-type 5 --image-base 0 --image " + image + "\"";
        }
    }
}
