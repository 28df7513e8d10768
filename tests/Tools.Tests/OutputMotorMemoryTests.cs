// DorsaTra.Modules.MiscModules.Presentation: the Output Motor Memory button, against the device stand-ins (DevicesFixture): the motor type
// is found by the motor program's MotorIdentityService (as every MotorProgramService builds it) and the
// request goes out to the motor's family in OutputMotorMemoryEvent (over the serial box with the memory-map
// types read from the motor, over NFC with the type from the tag footer); nothing starts while the motor is busy.
using System;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.Communication.Nfc.Base;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    /// <summary>
    /// xUnit runs the classes in one collection one after another. These tests change the shared
    /// ToolsHarness settings and the comm managers' ports, so they must not overlap with other
    /// device tests.
    /// </summary>
    [Collection("devices")]
    public class OutputMotorMemoryTests
    {
        /// <summary>
        /// Created on the first click, kept in a static field, and reused by every later test in
        /// the class.
        /// </summary>
        private static MotorIdentityService _identity;

        [Fact]
        public void OutputMotorMemory_OverSerialBox_AsksTheMotorsFamilyWithItsTypeAndMemoryMaps()
        {
            // Each test sets the interface itself because the settings object is shared, and a
            // previous test may have left Aldaza selected.
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            ToolsHarness.Container.Resolve<ICommManager>().OpenPortName = "COM7";

            // If no request arrives, the helper returns null, and the first assertion then fails
            // with a NullReferenceException instead of an assertion message.
            var request = ClickAndWaitForFamilyRequest(TimeSpan.FromSeconds(60));

            Assert.Equal(ProductTypes.MPT51, request.MotorProductType);
            Assert.Equal(OutputMotorMemoryMedium.ClipboardCondensed, request.Medium);
            Assert.Equal(3, request.PrimaryMemoryType);
            Assert.Equal(2, request.SecondaryMemoryType);
        }

        /// <summary>
        /// This is the NFC path on COM8: the product type must equal the tag footer's value from
        /// DevicesFixture, and the output goes to a file.
        /// </summary>
        [Fact]
        public void OutputMotorMemory_OverAldaza_TakesTheTypeFromTheTagFooter()
        {
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.Aldaza;
            ToolsHarness.Container.Resolve<INfcCommManager>().OpenPortName = "COM8";

            var request = ClickAndWaitForFamilyRequest(TimeSpan.FromSeconds(60));

            Assert.Equal((ProductTypes)DevicesFixture.TagProductType, request.MotorProductType);
            Assert.Equal(OutputMotorMemoryMedium.File, request.Medium);
        }

        /// <summary>
        /// The motor is marked busy before the click, so a null result after the short 3-second
        /// wait means no request was published.
        /// </summary>
        [Fact]
        public void OutputMotorMemory_WhileTheMotorIsBusy_DoesNotStart()
        {
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            var motor = ToolsHarness.Container.Resolve<ISharedVariablesService>().ConnectedMotor;
            // SetBusy hands back a token that ReleaseBusy needs. Releasing it in finally frees the
            // motor for the rest of the collection even when the assertion fails.
            Assert.True(motor.SetBusy(out var busy));
            try
            {
                Assert.Null(ClickAndWaitForFamilyRequest(TimeSpan.FromSeconds(3)));
            }
            finally
            {
                motor.ReleaseBusy(busy);
            }
        }

        /// <summary>
        /// Stands in for the family module. The helper subscribes a handler, clicks the menu
        /// command, and waits up to the timeout. It returns the first request published, or null if
        /// none came in time, and it always unsubscribes afterwards.
        /// </summary>
        private static OutputMotorMemoryEventArgs ClickAndWaitForFamilyRequest(TimeSpan timeout)
        {
            var communication = ToolsHarness.Container.Resolve<ICommunicationService>();
            _identity = _identity ?? new MotorIdentityService();
            OutputMotorMemoryEventArgs request = null;
            var asked = new ManualResetEventSlim();
            // The handler records the arguments and then signals. Another publish before the
            // helper returns replaces the recorded request.
            Action<OutputMotorMemoryEventArgs> family = args => { request = args; asked.Set(); };
            // The true flag keeps a strong subscription, as in DevUnitTests.Analyses, so a garbage
            // collection during the wait cannot drop the lambda.
            communication.SubscribeToEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(family, true);
            try
            {
                ToolsHarness.Container.Resolve<OutputMotorMemoryMenuItemViewModel>().OutputMotorMemoryCommand.Execute(null);
                // The result of Wait is ignored: a timeout shows up as a null request. The event
                // stays set, so a request published synchronously inside Execute ends the wait at
                // once.
                asked.Wait(timeout);
                return request;
            }
            finally
            {
                // Unsubscribing stops a later test's click from writing into this call's captured
                // variables.
                communication.UnsubscribeFrom<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(family);
            }
        }
    }
}
