/*
 * The Eon / MELVAVEL142R / MELVAVEL30 families' harness (FamilyHarness): what the family's module
 * registers in DependenciesSetup/OnInitialization (EonMotorProgramModule: IEonMotorProgramService and
 * IMotorProgramService, default and under the product type's name, the editor's ->
 * EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>; MELVAVEL142RMotorProgramModule:
 * I142RMotorProgramService; EnduraProMotorProgramModule: IMotorProgramService under its product
 * type's name). The licence supports EON+ and Eon2.
 * The memory-map definitions the families read beside the program are the ones the families' Infrastructure assemblies ship (Eon, _142R, MELVAVEL30, ...).
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EnduraPro.BusinessLogic;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.BusinessLogic;
using DorsaTra.Motors._142R.Infrastructure.Business_Logic;
using Microsoft.Practices.Unity;
using Tests.Shared;

namespace Families.Tests.Eon
{
    internal sealed class EonHarness : FamilyHarness<EonHarness>
    {
        public EonHarness() : base("Eon", new TestLicense { Products = { ProductTypes.EonPlus, ProductTypes.Eon2 } }) { }

        protected override void Register(IUnityContainer container)
        {
            container.RegisterType(typeof(IEonMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
            container.RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
            container.RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>), ((ProductTypes)0).ToString());
            container.RegisterType(typeof(IMotorProgramService), typeof(EnduraProMotorProgramService), ProductTypes.EnduraPro.ToString());
            // MELVAVEL142RMotorProgramModule.DependenciesSetup.
            container.RegisterType<I142RMotorProgramService, MELVAVEL142RMotorProgramService>();
        }

        public IEonMotorProgramService Service => Resolve<IEonMotorProgramService>();

        public I142RMotorProgramService Service142R => Resolve<I142RMotorProgramService>();
    }
}
