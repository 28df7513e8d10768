// J30 (080): the Output Motor Memory button over the serial box, against the serial box + motor simulator
// on COM7: the motor type is found by the motor program's MotorIdentityService (081, as every
// MotorProgramService builds it) and the memory-map types read from the motor go out to the motor family
// in OutputMotorMemoryEvent.
using System;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    [Collection("devices")]
    public class OutputMotorMemoryTests
    {
        [Fact]
        public void OutputMotorMemory_OverSerialBox_AsksTheMotorsFamilyWithItsTypeAndMemoryMaps()
        {
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            ToolsHarness.Container.Resolve<DorsaTra.Shared.Communication.SerialBox.Interfaces.ICommManager>().OpenPortName = "COM7";
            var identity = new MotorIdentityService();
            var communication = ToolsHarness.Container.Resolve<ICommunicationService>();
            OutputMotorMemoryEventArgs request = null;
            var asked = new ManualResetEventSlim();
            Action<OutputMotorMemoryEventArgs> family = args => { request = args; asked.Set(); };
            communication.SubscribeToEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(family, true);
            try
            {
                ToolsHarness.Container.Resolve<OutputMotorMemoryMenuItemViewModel>().OutputMotorMemoryCommand.Execute(null);

                Assert.True(asked.Wait(TimeSpan.FromSeconds(60)), "no OutputMotorMemoryEvent");
            }
            finally
            {
                communication.UnsubscribeFrom<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(family);
            }

            Assert.Equal(ProductTypes.MPT51, request.MotorProductType);
            Assert.Equal(OutputMotorMemoryMedium.ClipboardCondensed, request.Medium);
            Assert.Equal(3, request.PrimaryMemoryType);
            Assert.Equal(2, request.SecondaryMemoryType);
            GC.KeepAlive(identity);
        }
    }
}
