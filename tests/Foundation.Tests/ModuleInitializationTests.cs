/*
 * Runs a ModuleBase subclass through ModuleInitializationHandler. The service locator is set to
 * answer every request with that one handler. The test expects the module's own Initialize to run
 * no stage. It expects the handler's Initialize to run the module's Pre, Init and Post stages in
 * that order and then call InitializationCompleted.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Moq;
using Prism.Modularity;
using Xunit;

namespace Foundation.Tests
{
    public class ModuleInitializationTests
    {
        private class HandlerLocator : ServiceLocatorImplBase
        {
            private readonly object _handler;
            public HandlerLocator(object handler) { _handler = handler; }
            /// <summary>
            /// Returns the same handler object for any type and key.
            /// </summary>
            protected override object DoGetInstance(Type serviceType, string key) => _handler;
            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => new[] { _handler };
        }

        private class RecordingModule : ModuleBase
        {
            public readonly List<string> Stages = new List<string>();

            /// <summary>
            /// The navigation service and the module tracker are bare mocks, because the test
            /// observes only the order of the stages.
            /// </summary>
            public RecordingModule() : base("Recording", new Mock<INavigationService>().Object, new Mock<IModuleTracker>().Object)
            {
            }

            protected override void OnPreInitialization() => Stages.Add("Pre");
            protected override void OnInitialization() => Stages.Add("Init");
            protected override void OnPostInitialization() => Stages.Add("Post");
        }

        [Fact]
        public void ModuleStagesRunInOrderThroughTheHandler()
        {
            var handler = new ModuleInitializationHandler(new ModuleCatalog());
            ServiceLocator.SetLocatorProvider(() => new HandlerLocator(handler));
            var module = new RecordingModule();
            var completed = false;
            // completed is true only if all three stages had run when the handler signalled
            // completion.
            handler.InitializationCompleted = () => completed = module.Stages.Count == 3;

            module.Initialize();
            // After the module's Initialize no stage has run yet; the stages wait for the handler.
            Assert.Empty(module.Stages);
            handler.Initialize();

            Assert.Equal(new[] { "Pre", "Init", "Post" }, module.Stages);
            Assert.True(completed);
        }
    }
}
